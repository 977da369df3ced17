// Stand-in for the maker's consent (GDPR) popup service: it records the last check and shows nothing.
namespace Dorteria.GDPR
{
    public class PopupDorteriaGDPR
    {
        public static readonly PopupDorteriaGDPR Instance = new PopupDorteriaGDPR();

        public bool Checked;
        public bool IsFirstPlay;
        public string Market;
        public string Version;

        public void CheckGDPR(bool isFirstPlay, string market, string version)
        {
            Checked = true;
            IsFirstPlay = isFirstPlay;
            Market = market;
            Version = version;
        }
    }
}
