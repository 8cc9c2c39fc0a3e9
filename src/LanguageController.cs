/*
 * A static table of UI strings keyed by code, each with Russian text at index 0 and English at
 * index 1. GetString returns the Russian text when the system language is Russian and English
 * otherwise.
 */
using UnityEngine;

public class LanguageController
{

	public class Trans
	{
		public string code;
		public string[] val;

		public Trans(string code, string[] val)
		{
			this.code = code;
			this.val = val;
		}
	}

	/// <summary>
	/// Every val array needs both entries, because GetString reads index 0 or 1.
	/// </summary>
	public static Trans[] translations = new Trans[]{
		new Trans ("unity_failed", new string[]
	{
				"Не удалось загрузить видео. Проверьте соединение с интернетом",
				"Failed to load the video. Check internet connection"
	}),
	new Trans("record_failed", new string[]{
		"Не удалось определить голос",
        "Failed to recognize the voice"
	}),
	new Trans("video", new string[]{
		"Открыть новый элемент за просмотр рекламы?",
		"Open new element for viewing ads?"
	}),
	new Trans("yes", new string[]{
		"Да",
		"Yes"
	}),
	new Trans("saved", new string[]{
		"Сохранено",
		"Saved"
	}),
	new Trans("iplay", new string[]{
		"Я узнал свой психологический возраст!",
		"I found my psychological age!"
	}),
	new Trans("inapp", new string[]{
		"в приложении",
		"in the app"
	}),
	new Trans("app_name", new string[]{
		"Сканер Возраста Фото Симулятор",
		"Age Scanner Photo Simulator"
	}),
	new Trans("ios_alert_title", new string[]{
		"Ошибка",
		"Error",
	})
	};

	/// <summary>
	/// Linear search that returns the first match. An unknown code comes back unchanged, so
	/// GetString("missing") returns "missing".
	/// </summary>
	public static string GetString(string s)
	{
		for (int i = 0; i < translations.Length; i++)
		{
			if (translations[i].code == s)
			{
				if (Application.systemLanguage == SystemLanguage.Russian)
					return translations[i].val[0];
				else
					return translations[i].val[1];
			}
		}
		return s;
	}
}
