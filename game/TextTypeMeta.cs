/// <summary>
/// Converts TextType to and from "serial" and "parallel" by array position, with null mapping to
/// serial.
/// </summary>
public static class TextTypeMeta
{
    private static string[] strings = new string[] { "serial", "parallel" };
    public static string ToString(TextType t)
    {
        return strings[(int)t];
    }

    public static TextType ToTextType(string s)
    {
        if(s==null){
            return TextType.serial;
        }

        // The array position is cast to TextType, so the array order must match the enum's
        // numbering.
        return (TextType)System.Array.IndexOf(strings, s);
    }
}
