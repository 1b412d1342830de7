// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and marketplace), which MonoGame lacks.
// No sign-in or purchase service exists here: the Guide is never shown and the title always answers trial (unpaid),
// unless a test's own call sets SimulateTrialMode.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>Whether the system guide overlay is open; the stand-in has none.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>Set only by a test's own call; the program never writes it.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>Trial (unpaid) unless a test said otherwise.</summary>
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
    }

    /// <summary>The component that pumps the gamer services; here it has nothing to pump.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
