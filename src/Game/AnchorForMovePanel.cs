/*
 * Entity subclass that declares only a public constructor and no members.
 */
namespace Game
{
    public class AnchorForMovePanel : Entity
    {
        public AnchorForMovePanel() { }

    }

}
