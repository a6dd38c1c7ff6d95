/*
 * Reads and writes a slot's conveyor id and target conveyor id in a Bundle under fixed keys. The
 * getters also write: when a key is missing they store the default 0 in the bundle before
 * returning it. Afterwards the bundle holds both keys.
 */
using Framework.Types;

namespace Game.Slots {
					public static class ConveyorSlotUtility {
							public static readonly string CONVEYOR_ID_KEY = "ConveyorId";
							public static readonly int CONVEYOR_ID_VALUE_DEFAULT = 0;
							public static readonly string TARGET_CONVEYOR_ID_KEY = "TargetConveyorId";
							public static readonly int TARGET_CONVEYOR_ID_VALUE_DEFAULT = 0;

							public static int GetConveyorId(Bundle _bundle) {
									int result;
									if (_bundle.TryGetValue(CONVEYOR_ID_KEY, out result)) {
													return result;
									}
									_bundle.SetValue(CONVEYOR_ID_KEY, CONVEYOR_ID_VALUE_DEFAULT);
									return CONVEYOR_ID_VALUE_DEFAULT;
							}

							public static void SetConveyorId(Bundle _bundle, int _value) {
									_bundle.SetValue(CONVEYOR_ID_KEY, _value);
							}

							public static int GetTargetConveyorId(Bundle _bundle) {
									int result;
									if (_bundle.TryGetValue(TARGET_CONVEYOR_ID_KEY, out result)) {
													return result;
									}
									_bundle.SetValue(TARGET_CONVEYOR_ID_KEY, TARGET_CONVEYOR_ID_VALUE_DEFAULT);
									return TARGET_CONVEYOR_ID_VALUE_DEFAULT;
							}

							public static void SetTargetConveyorId(Bundle _bundle, int _value) {
									_bundle.SetValue(TARGET_CONVEYOR_ID_KEY, _value);
							}
					}
}
