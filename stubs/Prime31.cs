// Stand-ins for two Prime31 plugin pieces: Prime31.Utils.logObject, which writes an object to the
// log, and the Etcetera plugin's EtceteraAndroid, whose store page is only logged here.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Describe(obj));
		}

		private static string Describe(object obj)
		{
			if (obj == null)
				return "null";
			if (obj is string)
				return (string)obj;
			StringBuilder text = new StringBuilder();
			IDictionary dictionary = obj as IDictionary;
			if (dictionary != null)
			{
				text.Append("{");
				foreach (DictionaryEntry entry in dictionary)
				{
					if (text.Length > 1) text.Append(", ");
					text.Append(Describe(entry.Key)).Append(": ").Append(Describe(entry.Value));
				}
				return text.Append("}").ToString();
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null)
			{
				text.Append("[");
				foreach (object item in list)
				{
					if (text.Length > 1) text.Append(", ");
					text.Append(Describe(item));
				}
				return text.Append("]").ToString();
			}
			return obj.ToString();
		}
	}
}

public static class EtceteraAndroid
{
	public static void openReviewPageInPlayStore(bool isAmazonAppStore)
	{
		Debug.Log("Opening the " + (isAmazonAppStore ? "Amazon Appstore" : "Play Store") + " review page");
	}
}
