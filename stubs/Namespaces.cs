// Stand-ins that only make two plugin namespaces exist: the game names them in using directives
// (Prime31 in GameGlobal, ExitGames.Client.GUI in PBInfo) and uses nothing from either.
namespace Prime31
{
    public static class Prime31Namespace { }
}

namespace ExitGames.Client.GUI
{
    public static class ExitGamesNamespace { }
}
