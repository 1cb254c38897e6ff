// Stand-in for the Xbox LIVE gamer services: one local profile, named after this machine's user,
// signs in when the sign-in guide is asked for. It never allows a purchase.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs in one local profile per pane, from PlayerIndex.One on.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (int pane = 0; pane < paneCount && pane < 4; pane++)
                Gamer.SignedInGamers.SignIn((PlayerIndex)pane, new SignedInGamer(Environment.UserName));
        }
    }

    public class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; private set; }

        protected Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }
    }

    public class SignedInGamer : Gamer
    {
        public readonly GamerPrivileges Privileges = new GamerPrivileges();

        internal SignedInGamer(string gamertag)
            : base(gamertag)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        /// <summary>
        /// Null where nobody is signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            if (gamers[(int)index] == null)
                gamers[(int)index] = gamer;
        }
    }
}
