// Stand-in for namespaces the code imports but never uses (Firebase, MasterAudio, UniRx, Google Play Games, DOTween internals).
// A namespace reaches another assembly only through a type in it, hence one internal marker each.
namespace Firebase.Messaging { internal static class NamespaceMarker { } }
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
namespace UniRx { internal static class NamespaceMarker { } }
namespace GooglePlayGames { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }
