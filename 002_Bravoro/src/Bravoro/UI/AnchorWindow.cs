using System.Drawing;
using Microsoft.Office.Interop.Visio;
using System.Runtime.InteropServices;
using System;
using System.Runtime.CompilerServices;
using M = Microsoft.Office.Interop.Visio;
using System.Windows.Forms;
using Licensing;
namespace Bravoro.UI {
    /// <summary>
    /// Анкорное окно верхнего уровня.
    /// </summary>
    static class AnchorWindow {
        /// <summary>
        /// Идентификатор проекта.
        /// </summary>
        public const string CustomMergeId = "{3411EE0A-174B-4F39-BA5B-D4EC51AF717B}";

        #region Сохранение данных

        /// <summary>
        /// Сохраняет данные о положении окна визуализации. Должно быть вызвано при изменении данных о положении.
        /// </summary>
        /// <param name="window"></param>
        static void SaveAnchorState(M.Window window) {
            // Saved on every change and on close, so the next AddAnchorWindow restores the last
            // layout.
            int left, top, right, bottom;
            window.GetWindowRect(out left, out top, out right, out bottom);
            // Bounds are kept only while the window lies fully inside one screen's working area.
            // Otherwise the previous bounds stay stored.
            if (IsOnScreen(window))
                RegistrySettings.WindowBounds = new Rectangle(left, top, right, (bottom - 1));
            // The window state, merge position and merge class are stored under these settings and
            // read back in AddAnchorWindow.
            RegistrySettings.WindowState = window.WindowState;
            RegistrySettings.MergePosition = window.MergePosition;
            RegistrySettings.MergeClass = window.MergeClass;
            RegistrySettings.SaveAll();
        }

        /// <summary>
        /// Возвращает значение указывающее на то, что окно прикреплено к краям, к которому оно присоединяется.
        /// </summary>
        /// <param name="state">Значение свойства WindowState.</param>
        /// <returns>Значение указывающее на то, что окно прикреплено к краям, к которому оно присоединяется.</returns>
        static bool IsDocked(int state) {
            // True if any of the four low state bits is set.
            return ((state & 8) > 0 ||
                (state & 1) > 0 ||
                (state & 4) > 0 ||
                (state & 2) > 0);
        }

        #endregion

        #region Events

        /// <summary>
        /// Вызывается при изменении окна визуализации.
        /// </summary>
        /// <param name="window">Окно визуализации.</param>
        static void AnchorWindowChanged(M.Window window) {
            SaveAnchorState(window);
        }

        /// <summary>
        /// Вызывается при закрытии окна визуализации.
        /// </summary>
        /// <param name="window">Окно визуализации.</param>
        static void AnchorWindowClosed(M.Window window) {
            // Unregisters the window before its final state is saved.
            VisioSession.WindowInfos.Remove(window);
            SaveAnchorState(window);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Создает новое анкорное окно верхнего уровня и возвращает ссылку на него.
        /// </summary>
        /// <param name="visioApplication">Текущее приложение.</param>
        /// <param name="caption">Заголовок окна.</param>
        /// <param name="windowStates">Состояние окна.</param>
        /// <param name="windowTypes">Тип окна.</param>
        /// <returns>Ссылка на созданное окно верхнего уровня.</returns>
        static M.Window AddAnchorWindow(M.Application visioApplication, string caption, object windowStates, object windowTypes) {
            M.Window anchorBar;

            Rectangle windowRectangle = RegistrySettings.WindowBounds;

            // Empty or off-screen saved bounds fall back to a 500x500 window at the origin.
            if (windowRectangle.IsEmpty || !IsOnScreen(windowRectangle))
                windowRectangle = new Rectangle(0, 0, 500, 500);

            // This flag is always added to the restored state, and the same value is rebuilt in
            // the fallback below.
            var wStates = RegistrySettings.WindowState | 0x08000000;
            var mergeClass = RegistrySettings.MergeClass;
            var position = RegistrySettings.MergePosition;

            anchorBar = visioApplication.ActiveWindow.Windows.Add(caption, wStates, windowTypes,
                    windowRectangle.Left, windowRectangle.Top, windowRectangle.Width, windowRectangle.Height,
                    StringTable.GetString2(16349), mergeClass, position);
            return anchorBar;
        }

        /// <summary>
        /// Добавляет форму отображения в анкорное окно.
        /// </summary>
        /// <param name="anchorBar">Анкорное окно.</param>
        /// <param name="displayForm">Форма отображения.</param>
        static void AddFormToAnchorWindow(M::Window anchorBar, AnchorBarForm displayForm) {
            int displayFormHWND = displayForm.Handle.ToInt32();

            // SetWindowLongW can legitimately return 0 as the old style, so only a nonzero last
            // error counts as failure.
            if (NativeMethods.SetWindowLongW(displayFormHWND, NativeMethods.GWL_STYLE, NativeMethods.WS_CHILD | NativeMethods.WS_VISIBLE) == 0 &&
                    Marshal.GetLastWin32Error() != 0)
                throw new Exception(UiResources.Can_not_set_windowlong);

            // Makes the form a child of the Visio anchor window. A zero return means reparenting
            // failed.
            if (NativeMethods.SetParent(displayFormHWND, anchorBar.WindowHandle32) == 0)
                throw new Exception(UiResources.Can_not_set_parent);

            displayForm.Dock = DockStyle.Fill;
            displayForm.AnchorBar = anchorBar;

            // Ommiting this line may cause the control sometimes to be drawn incorrectly after a document
            // switch.  Forcing an update of the controls on the window solves the problem.

            int left, top, right, bottom;
            // Growing the window by one pixel forces a relayout and repaint of the hosted form.
            try
            {
                anchorBar.GetWindowRect(out left, out top, out right, out bottom);
                anchorBar.SetWindowRect(left, top, right, bottom + 1);
            }
            catch (Exception)
            {
                // If the rectangle cannot be read or set, fall back to 500x500, or to zero size
                // when the saved state is docked.
                left = top = 0;
                right = bottom = 500;

                var state = RegistrySettings.WindowState | 0x08000000;

                if (IsDocked(state))
                {
                    right = bottom = 0;
                }

                anchorBar.SetWindowRect(left, top, right, bottom + 1);
            }

            // The form is sized to match the one-pixel-taller rectangle that was just set.
            displayForm.Size = new System.Drawing.Size(right, bottom + 1);
            displayForm.Location = new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// Opens a 3D window in a new anchor window of the application: the form with the engine's
        /// control is put into the anchor window, its scene gets the stored settings and is
        /// registered with the window, and closing the window closes the form and its scene.
        /// </summary>
        /// <param name="visioApplication">Текущее приложение.</param>
        /// <param name="visible">Whether the anchor window is shown.</param>
        /// <returns>The scene of the new window.</returns>
        internal static Visio3DWindow Create(M.Application visioApplication, bool visible) {
            M.Window anchorBar = AddAnchorWindow(visioApplication, UiResources.ApplicationName, null, (int)M.VisWinTypes.visAnchorBarAddon);
            var displayForm = new AnchorBarForm();
            AddFormToAnchorWindow(anchorBar, displayForm);
            Visio3DWindow window = displayForm.Scene;
            window.CanBeTied = true;
            VisioSession.WindowInfos[anchorBar] = window;
            window.ApplySceneSettings();
            anchorBar.WindowChanged += AnchorWindowChanged;
            anchorBar.BeforeWindowClosed += AnchorWindowClosed;
            anchorBar.BeforeWindowClosed += closed => displayForm.Dispose();
            anchorBar.Visible = visible;
            return window;
        }

        #endregion

        /// <summary>
        /// Определяет, находится ли окно Visio на экране.
        /// </summary>
        /// <param name="window">Окно Visio.</param>
        /// <returns>Значение <code>true</code> если окно находится на экране, иначе <code>false</code>.</returns>
        public static bool IsOnScreen(M.Window window) {
            // Returns true only if the whole rectangle fits inside a single screen's working area.
            // A window spanning two monitors counts as off screen.
            foreach (var screen in Screen.AllScreens) {
                int left, top, right, bottom;
                window.GetWindowRect(out left, out top, out right, out bottom);
                Rectangle windowRectangle = new Rectangle(left, top, right, bottom);
                if (screen.WorkingArea.Contains(windowRectangle))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Определяет, находится ли прямоугольник на экране.
        /// </summary>
        /// <param name="rect">Прямоугольник.</param>
        /// <returns>Значение <code>true</code> если прямоугольник находится на экране, иначе <code>false</code>.</returns>
        public static bool IsOnScreen(Rectangle rect) {
            foreach (var screen in Screen.AllScreens)
                if (screen.WorkingArea.Contains(rect))
                    return true;
            return false;
        }

        /// <summary>
        /// Inner native methods provider.
        /// </summary>
        internal sealed class NativeMethods {
            #region Native methods apis & values

            [DllImport("user32.dll", EntryPoint = "SetParent")]
            internal static extern int SetParent(int hWndChild, int hWndNewParent);

            [DllImport("user32.dll", EntryPoint = "SetWindowLongW", SetLastError = true)]
            internal static extern int SetWindowLongW(int hwnd, int nIndex, int dwNewLong);

            [DllImport("user32.dll", EntryPoint = "GetWindowLongW", SetLastError = true)]
            internal static extern int GetWindowLongW(int hwnd, int nIndex);

            /// <summary>
            /// GWL_STYLE selects the window style slot. WS_CHILD with WS_VISIBLE turns the form
            /// into a visible child window.
            /// </summary>
            internal const short GWL_STYLE = (-16);
            internal const int WS_CHILD = 0x40000000;
            internal const int WS_VISIBLE = 0x10000000;

            #endregion

            private NativeMethods() { }
        }
    }
}
