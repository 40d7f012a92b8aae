/*
 * Applies light or dark theming to WinForms windows and controls by pairing fixed color pairs with
 * native Windows calls. ApplyThemeToGui sets managed BackColor and ForeColor and, for forms, asks
 * DWM for a dark or light title bar through UseImmersiveDarkMode. ApplyCommCtrlThemeToGui walks a
 * control tree and gives each native handle a visual style name, then sends WM_THEMECHANGED so the
 * control redraws with it. The color fields are public, static and writable, so any change to them
 * affects every later themed control.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SDRSharp.PanView;

public static partial class ThemeService
{
    /// <summary>
    /// Each Dark/Light pair is chosen by the darkMode flag. Forms use the Form colors and other
    /// controls use the Panel colors.
    /// </summary>
    public static Color DarkFormColor = Color.FromArgb(43, 43, 43);
    public static Color LightFormColor = Color.FromArgb(242, 242, 242);
    public static Color DarkPanelColor = Color.FromArgb(25, 25, 25);
    public static Color LightPanelColor = Color.FromArgb(255, 255, 255);
    public static Color DarkEditorColor = Color.FromArgb(55, 55, 55);
    public static Color LightEditorColor = Color.FromArgb(240, 240, 240);
    public static Color DarkBorderColor = Color.FromArgb(80, 80, 80);
    public static Color LightBorderColor = Color.FromArgb(200, 200, 200);
    public static Color DarkButtonColor = Color.FromArgb(50, 50, 50);
    public static Color LightButtonColor = Color.FromArgb(220, 220, 220);
    public static Color DarkTextColor = Color.White;
    public static Color LightTextColor = Color.Black;
    public static Color DarkAlternatingRowsColor = Color.FromArgb(40, 40, 40);
    public static Color LightAlternatingRowsColor = Color.FromArgb(225, 225, 225);
    public static Color DarkSelectionColor = Color.FromArgb(50, 100, 150);
    public static Color LightSelectionColor = Color.FromArgb(50, 100, 150);
    public static Color DarkThumbColor = Color.FromArgb(96, 205, 255);
    public static Color LightThumbColor = Color.FromArgb(0, 095, 187);

    /// <summary>
    /// A fixed palette of 17 named colors, kept separate from the light and dark pairs.
    /// </summary>
    public static Color[] BasicColors = { Color.White, Color.Green,
        Color.Blue, Color.Red, Color.Orange, Color.Orchid, Color.OrangeRed, Color.Yellow, Color.YellowGreen,
        Color.Lime, Color.LimeGreen, Color.Magenta, Color.Maroon, Color.Purple, Color.Aqua, Color.Aquamarine, Color.Azure };

    /// <summary>
    /// These two DWM attribute ids both control the dark title bar. UseImmersiveDarkMode chooses
    /// between them by OS build.
    /// </summary>
    private const int DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1 = 19;
    private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

    /// <summary>
    /// These uxtheme functions are imported by ordinal entry points rather than by exported name.
    /// </summary>
    [DllImport("uxtheme.dll", EntryPoint = "#133")]
    public static extern int AllowDarkModeForWindow(
       nint hWnd,
       int allow
   );

    [DllImport("uxtheme.dll", EntryPoint = "#135")]
    public static extern int SetPreferredAppMode(
    int preferredAppMode
   );

    [DllImport("uxtheme.dll", EntryPoint = "#136")]
    public static extern void FlushMenuThemes();

    public const uint WM_THEMECHANGED = 0x031A;
    [DllImport("user32.dll")]
    public static extern nint SendMessageW(
        nint hWnd,
        uint Msg,
        nint wParam,
        nint lParam
    );

    [DllImport("uxtheme.dll")]
    public static extern nint SetThemeAppProperties(
    uint dwFlags
);

    [DllImport("dwmapi.dll")]
    private static extern int DwmSetWindowAttribute(
        nint hwnd,
        int attr,
        ref int attrValue,
        int attrSize
    );

    /// <summary>
    /// Returns true only when DwmSetWindowAttribute reports 0. For example, build 19041 uses
    /// attribute 20 and build 18362 uses 19. Any build below 17763 returns false without calling
    /// DWM.
    /// </summary>
    public static bool UseImmersiveDarkMode(nint handle, bool enabled)
    {
        if (IsWindows10OrGreater(17763))
        {
            int attribute = DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1;
            if (IsWindows10OrGreater(18985))
            {
                attribute = DWMWA_USE_IMMERSIVE_DARK_MODE;
            }
        
            int useImmersiveDarkMode = enabled ? 1 : 0;
            return DwmSetWindowAttribute(handle, attribute, ref useImmersiveDarkMode, sizeof(int)) == 0;
        }
    
        return false;
    }
    
    /// <summary>
    /// The major version and the build are compared separately, so both must meet their limits.
    /// </summary>
    private static bool IsWindows10OrGreater(int build)
    {
        return System.Environment.OSVersion.Version.Major >= 10 &&
               System.Environment.OSVersion.Version.Build >= build;
    }

    [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
    private static extern int SetWindowTheme(
        nint hWnd,
        string appname,
        string idlist
    );

    /// <summary>
    /// Walks up the parent chain past Transparent controls to find the color actually painted
    /// behind this one. Example: a transparent label on a transparent panel inside a form returns
    /// the form's BackColor. If every ancestor is transparent, the fallback is returned.
    /// </summary>
    public static Color GetDisplayedBackColor(Control control, Color fallbackColor)
    {       
        while (control != null && control.BackColor == Color.Transparent)
        {           
            control = control.Parent;
        }
       
        if (control == null)
        {
            return fallbackColor;
        }
        
        return control.BackColor;
    }
    
    public static void ApplyThemeToGui(Form gui, bool darkMode, bool recursive = false)
    {        
        gui.BackColor = darkMode ? DarkFormColor : LightFormColor;        
        gui.ForeColor = darkMode ? DarkTextColor : LightTextColor;
        
        // Reading Handle creates the native window if it does not exist yet, so the DWM attribute
        // always has a window to apply to.
        UseImmersiveDarkMode(gui.Handle, darkMode);

        if (recursive)
        {
            foreach (Control control in gui.Controls)  
            {
                // Children are typed as Control, so this calls the Control overload with recursive
                // left false. Only the form's direct children get panel colors.
                ApplyThemeToGui(control, darkMode);
            }
        }
    }

    public static void ApplyThemeToGui(Control gui, bool darkMode, bool recursive = false)
    {
        gui.BackColor = darkMode ? DarkPanelColor : LightPanelColor;
        gui.ForeColor = darkMode ? DarkTextColor : LightTextColor;

        if (recursive)
        {
            foreach (Control control in gui.Controls)
            {
                ApplyThemeToGui(control, darkMode, recursive);
            }
        }
    }

    public static void ApplyCommCtrlThemeToHandle(nint handle, string baseTheme, bool darkMode)
    {
        if (darkMode)
        {
            // Dark-mode permission is only requested here when darkMode is true. Light mode skips
            // this call.
            _ = AllowDarkModeForWindow(handle, 1);
        }
        
        _ = SetWindowTheme(handle, baseTheme, null);
        // WM_THEMECHANGED makes the control reload its theme after SetWindowTheme. Results of
        // these native calls are discarded.
        _ = SendMessageW(handle, WM_THEMECHANGED, 0, 0);
    }

    /// <summary>
    /// Works depth-first, so every child's flag is set before its parent's. Only controls that
    /// implement IInvalidable are changed.
    /// </summary>
    public static void EnableInvalidate(Control gui, bool enabled)
    {
        foreach (Control control in gui.Controls)
        {
            EnableInvalidate(control, enabled);
        }

        if (gui is IInvalidable invalidable)
        {
            invalidable.InvalidateEnabled = enabled;
        }
    }

    public static void ApplyCommCtrlThemeToGui(Control gui, bool darkMode, bool recursive = true)
    {
        // ComboBox gets the "CFD" theme names and every other control gets "Explorer". Each name
        // has a "DarkMode_" form for dark mode.
        string baseTheme = gui is ComboBox ? darkMode ? "DarkMode_CFD" : "CFD" : darkMode ? "DarkMode_Explorer" : "Explorer";
        ApplyCommCtrlThemeToHandle(gui.Handle, baseTheme, darkMode);

        if (recursive)
        {
            foreach (Control control in gui.Controls)
            {
                ApplyCommCtrlThemeToGui(control, darkMode, recursive);
            }
        }
    }
}
