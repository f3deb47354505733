/*
 * Simplest menu row: its _Init only writes the Content title into the row's text component.
 */
using UnityEngine;

public class ScrollMenuOptionBasic : ScrollMenuOption {
    public class Content {
        public string title;
        public int iconIndex;
        public bool isSpecial;
        public int badgeCount;

        /// <summary>
        /// A call with a string and a bool matches this overload; iconIndex defaults to -1 and
        /// badgeCount to 0.
        /// </summary>
        public Content(string title, bool isSpecial) {
            this.title = title;
            this.isSpecial = isSpecial;
            this.iconIndex = -1;
            this.badgeCount = 0;
        }

        public Content(string title, int iconIndex = -1, bool isSpecial = false, int badgeCount = 0) {
            this.title = title;
            this.iconIndex = iconIndex;
            this.isSpecial = isSpecial;
            this.badgeCount = badgeCount;
        }
    }
    public TextMesh title_TM;

    protected override void _Init() {
        // data must be a Content; any other value makes the as-cast return null and this line
        // throw a NullReferenceException.
        title_TM.GetComponent<TextContent>().Text = (data as Content).title;
    }
}
