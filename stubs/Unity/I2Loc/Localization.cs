// Stand-in for I2 Localization's I2.Loc (ScriptLocalization, LocalizationManager, SetLanguage): no language data ships, a term reads as
// itself; only the shop's event period, which the code parses as dates, reads as empty (no event).
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0) => Term == "Shop.EventDate" ? "" : Term;
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";
    }

    // The "set language" button component: ApplyLanguage switches to _Language.
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage() => LocalizationManager.CurrentLanguage = _Language;
    }
}
