namespace Game.Host
{
    public static class Program
    {
        public static int Main(string[] _args)
        {
            return 0;
        }
    }
}
