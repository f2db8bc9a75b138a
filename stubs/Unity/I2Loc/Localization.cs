// Stand-in for I2 Localization's I2.Loc (ScriptLocalization, SetLanguage): no language data ships, a term reads as
// itself; only the shop's event period, which the code parses as dates, reads as empty (no event), and the maintenance
// notice, which the code formats with the time left, keeps a place for it.
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0) =>
            Term == "Shop.EventDate" ? "" : Term == "modal.maintenance" ? Term + " {0}" : Term;
    }

    // The "set language" button component.
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;
    }
}
