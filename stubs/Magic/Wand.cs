// Stand-in for the maker's helper library: only its link opener.
using UnityEngine;

namespace Magic
{
    public static class Wand
    {
        public static void OpenGmg(string url)
        {
            Application.OpenURL(url);
        }
    }
}
