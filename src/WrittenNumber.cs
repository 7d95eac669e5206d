/// <summary>
/// A place written as an ordinal: 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st.
/// </summary>
public static class WrittenNumber
{
	public static string writtenNumber(int number)
	{
		int lastTwo = number % 100;
		string suffix = "th";
		if (lastTwo < 11 || lastTwo > 13) {
			switch (number % 10) {
				case 1: suffix = "st"; break;
				case 2: suffix = "nd"; break;
				case 3: suffix = "rd"; break;
			}
		}
		return number + suffix;
	}
}
