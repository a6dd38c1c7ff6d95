/*
 * Gender values as single distinct bits (1024, 2048), with zero for Indefined.
 */
namespace Framework.Types {
  public enum EGender {
    Indefined = 0,
    Male      = 1 << 10,
    Female    = 1 << 11
  }
}
