/*
 * Eight positions around a center, numbered 1 to 8, with None as 0 and no center entry.
 */
namespace Framework.Types {
  public enum Side {
    None        = 0,
    TopLeft     = 1,
    TopCenter   = 2,
    TopRight    = 3,
    MiddleLeft  = 4,
    MiddleRight = 5,
    BottomLeft  = 6,
    BottomCenter= 7,
    BottomRight = 8,
  }
}
