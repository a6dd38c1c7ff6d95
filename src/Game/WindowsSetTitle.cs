/*
 * Before the first scene loads, picks a window title from the system language and sets it on the
 * native window. The window is found by the product name using the Win32 calls FindWindow and
 * SetWindowTextW.
 */
namespace Game {
  using System.Runtime.InteropServices;

  using UnityEngine;

  public class WindowsSetTitle {
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void SetWindowTitle()
    {
      // The switch runs on the enum's name string. Languages without a case, and English, get the
      // Match-3 title.
      string language = Application.systemLanguage.ToString();

      string title = "Elly's cake cafe Match-3";

      switch (language)
      { 
          case "Russian":
              title = "Elly's cake cafe Три-в-ряд";
              break;
          case "English":
              title = "Elly's cake cafe Match-3";
              break;
          case "German":
              title = "Elly's Cake Cafe – Match-3";
              break;
          case "French":
              title = "Café d'Elly - Match 3";
              break;
          default:
              title = "Elly's cake cafe Match-3";
              break;
          
      }

      // FindWindow with a null class matches a top-level window whose title equals
      // Application.productName. If none matches it returns a zero handle, and SetWindowTextW's
      // result is not checked.
      System.IntPtr w = FindWindow(null, Application.productName);
      SetWindowTextW(w, title);
    }

    /// <summary>
    /// CharSet.Unicode with the W entry point passes the title as UTF-16, so the Cyrillic and
    /// accented titles keep their characters.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowTextW(System.IntPtr hwnd, string lpString);

    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(string className, string windowName);
  }
}
