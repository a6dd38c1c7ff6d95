/*
 * Contract for lockable objects: a lock state, a lock count, and Lock/Unlock.
 */
namespace Framework.Types {
  public interface ILockable {
    bool IsLocked { get; }
    int LockCount { get; }

    void Lock();
    void Unlock();
  }
}
