/*
 * Seven colours, each a distinct single bit from 10 through 16; None is zero.
 */
namespace Framework.Types {
  public enum EColor {
    None   = 0,
    Blue   = 1 << 10,
    Green  = 1 << 11,
    Orange = 1 << 12,
    Purple = 1 << 13,
    Red    = 1 << 14,
    Yellow = 1 << 15,
    Brown  = 1 << 16,
  }
}
