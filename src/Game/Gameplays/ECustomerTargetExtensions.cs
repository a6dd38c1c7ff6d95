/*
 * Classifies customer target kinds: four chip kinds, one substrate kind, and the kinds that are
 * colorless. Any value not listed in a method's switch makes that method return false.
 */
using Game.Substrates;

using System;

namespace Game.Gameplays
{
    public static class ECustomerTargetExtensions
    {
        public static Boolean IsChip(this ECustomerTarget _customerTarget)
        {
            switch (_customerTarget)
            {
                case ECustomerTarget.SimpleChip:
                case ECustomerTarget.VesselChip:
                case ECustomerTarget.SplashChip:
                case ECustomerTarget.NeighborChip:
                    return true;
                default:
                    return false;
            }
        }

        public static Boolean IsSubstrate(this ECustomerTarget _customerTarget)
        {
            switch (_customerTarget)
            {
                case ECustomerTarget.FluidSubstrate:
                    return true;
                default:
                    return false;
            }
        }

        public static Boolean IsColorless(this ECustomerTarget _customerTarget)
        {
            switch (_customerTarget)
            {
                // SimpleChip is the only chip kind for which IsColorless returns false.
                case ECustomerTarget.VesselChip:
                case ECustomerTarget.SplashChip:
                case ECustomerTarget.NeighborChip:
                case ECustomerTarget.FluidSubstrate:
                    return true;
                default:
                    return false;
            }
        }
    }
}
