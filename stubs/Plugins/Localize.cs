// Replacement for I2 Localization's Localize component, LocalizationManager and parameter source
// interface (I2.Loc): the component holds a term and writes its translation to the Text on its object. No language data ships, so a term reads as itself; the
// component's callback runs on the translation, and each {[Name]} parameter is filled from the
// registered parameter sources.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        // The parameter's value, or null when this source does not know it.
        string GetParameterValue(string param);
    }

    public static class LocalizationManager
    {
        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        public static string ApplyLocalizationParams(string translation)
        {
            return Regex.Replace(translation, @"\{\[(\w+)\]\}", match =>
            {
                foreach (ILocalizationParamsManager manager in ParamManagers)
                {
                    string value = manager.GetParameterValue(match.Groups[1].Value);
                    if (value != null)
                    {
                        return value;
                    }
                }
                return match.Value;
            });
        }
    }

    public class Localize : MonoBehaviour
    {
        // The translation being applied, readable from the callback while it runs.
        public static string MainTranslation;

        public string Term;

        public UnityEvent LocalizeEvent = new UnityEvent();

        private void OnEnable()
        {
            OnLocalize(false);
        }

        public void OnLocalize(bool force)
        {
            MainTranslation = Term;
            LocalizeEvent.Invoke();
            MainTranslation = LocalizationManager.ApplyLocalizationParams(MainTranslation ?? string.Empty);
            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.text = MainTranslation;
            }
        }
    }
}
