// Stand-in for the host: game namespaces that the plugins' files name only in using lines. A
// namespace needs a type to exist, so each holds one empty placeholder.
namespace GameEvent { public static class GameEventNamespace { } }
namespace SurvivalModeManagement { public static class SurvivalModeManagementNamespace { } }
namespace Globals { public static class GlobalsNamespace { } }
namespace Audio { public static class AudioNamespace { } }
namespace StateMachine.BASE { public static class StateMachineBaseNamespace { } }
namespace Robot { public static class RobotNamespace { } }
