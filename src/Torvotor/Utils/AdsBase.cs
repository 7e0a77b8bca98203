using System;

namespace Torvotor.Utils
{
    /// <summary>
    /// What the game asks of an ads provider: full-screen ads and what runs when one closes.
    /// </summary>
    public abstract class AdsBase
    {
        /// <summary>
        /// Runs when a full-screen ad closes.
        /// </summary>
        public Action closeAction;

        /// <summary>
        /// True while a full-screen ad is requested and has not answered yet.
        /// </summary>
        public abstract bool WaitingForFullScreen { get; }

        /// <summary>
        /// Shows a full-screen ad if one is ready. Returns whether an ad was shown. The menu paces
        /// the ads (MainMenuGUIManager.CheckAd), so force changes nothing here.
        /// </summary>
        public abstract bool TryShowFullScreenAd(bool force);
    }
}
