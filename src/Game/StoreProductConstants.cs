/*
 * Six store product ids, Coins_01 to Coins_06; the two-digit suffix keeps ordinal string order
 * equal to numeric order.
 */
namespace Game
{
    /// <summary>
    /// Константы программы покупок.
    /// </summary>
    public static class StoreProductConstants
    {
        public const string COINS_01 = "Coins_01";
        public const string COINS_02 = "Coins_02";
        public const string COINS_03 = "Coins_03";
        public const string COINS_04 = "Coins_04";
        public const string COINS_05 = "Coins_05";
        public const string COINS_06 = "Coins_06";
    }
}
