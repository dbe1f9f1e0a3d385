using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    /// <summary>
    /// A Text whose content comes from the language files.
    /// </summary>
    public class LanguageText : MonoBehaviour
    {
        public Text Text
        {
            get { return GetComponent<Text>(); }
        }

        public void SetText(string group, string key, params object[] args)
        {
            Text.text = LanguageService.Instance.GetFromFile(group, key, null, args);
        }
    }
}
