using TMPro;
using UnityEngine;

namespace TMPro {
	/// <summary>
	///  Numerical Validator to only allow digits from 0 to 9 as input.
	/// </summary>
	[System.Serializable]
	public class TMP_DigitValidator : TMP_InputValidator {

		/// <summary>
		/// Function to validate the character input of the user input field.
		/// </summary>
		public override char Validate (ref string text, ref int pos, char ch) {
			// Returning the character accepts it and moves the caret one place, while (char)0
			// rejects it.
			if (ch >= '0' && ch <= '9') {
				pos += 1;
				return ch;
			}

			return (char) 0;

		}
	}

	/// <summary>
	///  Phone Number Validator to only allow input in the form of a phone number. ex. (123) 456-7890
	/// </summary>
	[System.Serializable]
	public class TMP_PhoneNumberValidator : TMP_InputValidator {

		/// <summary>
		/// Function to validate the character input of the user input field.
		/// </summary>
		public override char Validate (ref string text, ref int pos, char ch) {

			Debug.Log ("Trying to validate...");

			// Check to make sure the character input is a digit
			if (ch < '0' || ch > '9')
				return (char) 0;

			// Only the case equal to the current length appends ch with its punctuation, and pos
			// keeps the value from the last case reached. For example, "(12" has length 3, so case
			// 3 makes "(123) " and pos ends at 6. Beyond 13 characters no case appends.
			int carretCount = text.Length;
			for (int i = 0; i < carretCount + 1; i++) {

				switch (i) {
					case 0:
						if (i == carretCount)
							text = "(" + ch;

						pos = 2;
						break;
					case 1:
						if (i == carretCount)
							text += ch;

						pos = 2;
						break;
					case 2:
						if (i == carretCount)
							text += ch;

						pos = 3;
						break;
					case 3:
						if (i == carretCount)
							text += ch + ") ";

						pos = 6;
						break;
					case 4:
						if (i == carretCount)
							text += ") " + ch;

						pos = 7;
						break;
					case 5:
						if (i == carretCount)
							text += " " + ch;

						pos = 7;
						break;
					case 6:
						if (i == carretCount)
							text += ch;

						pos = 7;
						break;
					case 7:
						if (i == carretCount)
							text += ch;

						pos = 8;
						break;
					case 8:
						if (i == carretCount)
							text += ch + "-";

						pos = 10;
						break;
					case 9:
						if (i == carretCount)
							text += "-" + ch;

						pos = 11;
						break;
					case 10:
						if (i == carretCount)
							text += ch;

						pos = 11;
						break;
					case 11:
						if (i == carretCount)
							text += ch;

						pos = 12;
						break;
					case 12:
						if (i == carretCount)
							text += ch;

						pos = 13;
						break;
					case 13:
						if (i == carretCount)
							text += ch;

						pos = 14;
						break;
				}
			}

			return ch;
		}
	}
}
