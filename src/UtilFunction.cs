/*
 * Formats whole seconds as zero-padded hours:minutes:seconds; 3725 gives 01:02:05.
 */
using UnityEngine;

public static class UtilFunction

{ 
	public static string ConvertToTimeStr(int s)
	{
		int h = s / (60 * 60);
		int m = (s % (60 * 60)) / 60;
		int sec = (s % (60 * 60)) % 60;
		return string.Format("{0:D2}:{1:D2}:{2:D2}",h,m,sec);
	}

}
