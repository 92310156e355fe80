// Rot47 turns each printable character (33..126) 47 places round; applied twice it gives the text back.
public static class SimpleCipher
{
	public static string Rot47(string text)
	{
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] >= 33 && chars[i] <= 126)
			{
				chars[i] = (char)(33 + (chars[i] - 33 + 47) % 94);
			}
		}
		return new string(chars);
	}
}
