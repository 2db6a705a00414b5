// Replacement for I2 Localization (I2.Loc): a component that shows its term, translated, in the text on its object.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term;

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            // Only TextMeshProUGUI is updated here; I2 supports other targets too.
            TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
            if (text != null) text.text = LocalizationManager.GetTranslation(Term);
        }
    }
}
