// Stand-in for Xbox LIVE's signed-in profiles, which MonoGame does not have. Nobody is signed in
// here unless a test signs a profile in.
namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; internal set; }
    }

    /// <summary>
    /// The profile signed in on each of the four pads, or null.
    /// </summary>
    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            internal set { gamers[(int)index] = value; }
        }
    }
}
