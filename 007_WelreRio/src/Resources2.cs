using System.Runtime.CompilerServices;
using System.Security.Cryptography;


public class Resources2
{
    public Resources2()
    {

    }

    public static string Decode(string v)
    {
        int length = v.Length;
        char[] chars = new char[length];
        for (int i = 0; i < chars.Length; i++)
        {
            char c = v[i];
            byte b1 = (byte)(c ^ (length - i));
            byte b2 = (byte)((c >> 8) ^ i);
            chars[i] = (char)((((int)b2) << 8) | ((int)b1));
        }
        return string.Intern(new string(chars));
    }
}
