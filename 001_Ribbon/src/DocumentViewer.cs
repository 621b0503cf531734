internal sealed class DocumentViewer {
    private static string dialogTitle;

    public DocumentViewer() {
    }

    public static System.Collections.Generic.Dictionary<string, byte[]> EmbeddedDocuments = new System.Collections.Generic.Dictionary<string, byte[]>();

    public static string GetDialogTitle() {
        return dialogTitle;
    }

    public static void SetDialogTitle(string title) {
        dialogTitle = title;
    }

    public static void ShowDocument(string name, string title) {
        if (!EmbeddedDocuments.ContainsKey(name)) {
            return;
        }

        byte[] data = EmbeddedDocuments[name];
        ShowDocumentBytes(data, title);
    }

    public static void ShowDocumentBytes(byte[] data, string title) {
        if (title == null) {
            title = GetDialogTitle();
        }

        string content = string.Empty;

        using (System.IO.StreamReader reader = new System.IO.StreamReader(new System.IO.MemoryStream(data))) {
            content = reader.ReadToEnd();
            reader.Close();
        }

        string[] lines = content.Split(new string[] { StringDecoder.DecodeString(-1368689402) }, System.StringSplitOptions.None);
        System.Collections.Generic.List<string> links = new System.Collections.Generic.List<string>();

        int index = 0;

        for (; index < lines.Length && lines[index] != StringDecoder.DecodeString(-1368692066); index++) {
        }

        index++;

        for (; index < lines.Length && !lines[index].StartsWith(StringDecoder.DecodeString(-1368691310)); index++) {
            if (!lines[index].StartsWith(StringDecoder.DecodeString(-1368690392)) && !string.IsNullOrWhiteSpace(lines[index])) {
                links.Add(lines[index]);
            }
        }

        System.Collections.Generic.List<string> bodyLines = new System.Collections.Generic.List<string>();

        index = 0;

        for (; index < lines.Length && lines[index] != StringDecoder.DecodeString(-1368691988); index++) {
        }

        index++;

        for (; index < lines.Length && !lines[index].StartsWith(StringDecoder.DecodeString(-1368691310)); index++) {
            if (!lines[index].StartsWith(StringDecoder.DecodeString(-1368690392))) {
                bodyLines.Add(lines[index]);
            }
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        foreach (string line in bodyLines) {
            builder.AppendLine(line);
        }

        using (LinkNoticeForm form = new LinkNoticeForm()) {
            form.Text = title;
            System.Windows.Forms.LinkLabel linkLabel = form.GetSelectedLink();
            linkLabel.Links.Clear();
            linkLabel.Text = builder.ToString();
            index = 0;

            while (true) {
                int start = linkLabel.Text.IndexOf(StringDecoder.DecodeString(-1368691972));
                int end = linkLabel.Text.IndexOf(StringDecoder.DecodeString(-1368692028));

                if (start < 0 || end <= start) {
                    break;
                }

                int length = (end - start) - 1;
                linkLabel.Text = linkLabel.Text.Remove(end, 1);
                linkLabel.Text = linkLabel.Text.Remove(start, 1);
                string target = links[index++];
                linkLabel.Links.Add(start, length, target);
            }

            form.ShowDialog();
        }
    }

    internal static System.Collections.Generic.Dictionary<string, byte[]> SelectLocalizedDocuments(System.Collections.Generic.Dictionary<string, byte[]> documents, string language, string extension) {
        System.Collections.Generic.List<string> baseNames = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> languages = new System.Collections.Generic.List<string>();
        string fileName, baseName, languageCode;

        foreach (string key in documents.Keys) {
            if (extension != System.IO.Path.GetExtension(key)) {
                continue;
            }

            fileName = System.IO.Path.GetFileNameWithoutExtension(key);
            baseName = fileName.Substring(0, fileName.Length - 4).ToLower();
            languageCode = fileName.Substring(baseName.Length + 1, 3).ToUpper();

            if (!baseNames.Contains(baseName)) {
                baseNames.Add(baseName);
            }

            if (!languages.Contains(languageCode)) {
                languages.Add(languageCode);
            }
        }

        System.Collections.Generic.Dictionary<string, byte[]> result = new System.Collections.Generic.Dictionary<string, byte[]>();
        string candidate;

        foreach (string name in baseNames) {
            candidate = string.Format(StringDecoder.DecodeString(-1368692020), name, language, extension).ToLower();

            if (documents.ContainsKey(candidate)) {
                result.Add(name, documents[candidate]);
                continue;
            }

            candidate = string.Format(StringDecoder.DecodeString(-1368692020), name, StringDecoder.DecodeString(-1368692003), extension).ToLower();

            if (documents.ContainsKey(candidate)) {
                result.Add(name, documents[candidate]);
                continue;
            }

            candidate = string.Format(StringDecoder.DecodeString(-1368692020), name, StringDecoder.DecodeString(-1368692185), extension).ToLower();

            if (documents.ContainsKey(candidate)) {
                result.Add(name, documents[candidate]);
                continue;
            }

            foreach (string code in languages) {
                candidate = string.Format(StringDecoder.DecodeString(-1368692020), name, code, extension).ToLower();

                if (documents.ContainsKey(candidate)) {
                    result.Add(name, documents[candidate]);
                    break;
                }
            }
        }

        return result;
    }

    internal static string MapLocaleCode(string code) {
        System.Collections.Generic.Dictionary<string, string> codes = new System.Collections.Generic.Dictionary<string, string>();
        codes.Add(StringDecoder.DecodeString(-1368692175), StringDecoder.DecodeString(-1368692003));
        codes.Add(StringDecoder.DecodeString(-1368692221), StringDecoder.DecodeString(-1368692208));
        codes.Add(StringDecoder.DecodeString(-1368692198), StringDecoder.DecodeString(-1368692121));
        codes.Add(StringDecoder.DecodeString(-1368692111), StringDecoder.DecodeString(-1368692097));
        codes.Add(StringDecoder.DecodeString(-1368692151), StringDecoder.DecodeString(-1368692136));
        codes.Add(StringDecoder.DecodeString(-1368691806), StringDecoder.DecodeString(-1368691793));
        codes.Add(StringDecoder.DecodeString(-1368691783), StringDecoder.DecodeString(-1368692185));
        codes.Add(StringDecoder.DecodeString(-1368691834), StringDecoder.DecodeString(-1368691820));
        codes.Add(StringDecoder.DecodeString(-1368691810), StringDecoder.DecodeString(-1368691721));
        codes.Add(StringDecoder.DecodeString(-1368691775), StringDecoder.DecodeString(-1368691749));
        codes.Add(StringDecoder.DecodeString(-1368691931), StringDecoder.DecodeString(-1368691968));
        codes.Add(StringDecoder.DecodeString(-1368691958), StringDecoder.DecodeString(-1368691944));
        codes.Add(StringDecoder.DecodeString(-1368691870), StringDecoder.DecodeString(-1368691858));
        codes.Add(StringDecoder.DecodeString(-1368691848), StringDecoder.DecodeString(-1368691900));
        codes.Add(StringDecoder.DecodeString(-1368691890), StringDecoder.DecodeString(-1368691874));
        codes.Add(StringDecoder.DecodeString(-1368693592), StringDecoder.DecodeString(-1368693575));
        codes.Add(StringDecoder.DecodeString(-1368693629), StringDecoder.DecodeString(-1368693616));
        codes.Add(StringDecoder.DecodeString(-1368693606), StringDecoder.DecodeString(-1368693528));
        codes.Add(StringDecoder.DecodeString(-1368693518), StringDecoder.DecodeString(-1368693566));
        codes.Add(StringDecoder.DecodeString(-1368693556), StringDecoder.DecodeString(-1368693542));

        if (codes.ContainsKey(code)) {
            return codes[code];
        }

        return code.ToUpper();
    }
}
