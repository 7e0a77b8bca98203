namespace Torvotor.Utils
{
    /// <summary>
    /// Names the ads provider the game uses.
    /// </summary>
    public static class AdsManager
    {
        public static AdsBase CurrentAds
        {
            get { return AdMobManager.Instance; }
        }
    }
}
