/*
 * Contract for a value-type counter exposing current, minimum, maximum, remaining and fullness.
 */
namespace Framework.Types {
  public interface ICounter<T> where T : struct {
    bool IsFull { get; }
    T CurrentValue { get; set; }
    T MaxValue { get; set; }
    T MinValue { get; set; }
    T Remains { get; }
  }
}
