/// <summary>
/// Base record for a piece of text with a space count field and a bold flag; TextSpaceCount counts
/// only ' ' characters in text.
/// </summary>
internal class TextRun {
    internal int spaceCount = 0;

    internal string text = "";

    internal bool isBold = false;

    internal int TextSpaceCount {
        get {
            int num = 0;
            for (int i = 0; i < text.Length; i++) {
                if (text[i] == ' ') {
                    num++;
                }
            }
            return num;
        }
    }

    public TextRun() {
    }
}
