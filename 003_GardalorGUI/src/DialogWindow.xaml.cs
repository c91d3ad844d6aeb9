/*
 * A general selection window: the caller's UI element goes at the front of the content grid, and
 * the Select and Cancel buttons set DialogResult to true or false before closing. The constructor
 * that takes an owner looks for an owning window. If the owner is a Window it uses that; otherwise
 * it uses the nearest ancestor window, and only if that window is visible. With no owner it takes
 * the first application window that is both visible and active. Any exception during this lookup
 * is passed to GardalorException.Catch, so the window is still built with its title and content
 * set.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация окна позволяющего закрыться крестиком в верхнем углу
        /// или кнопками "Выбрать" и "Отменить"
        /// </summary>
        /// <param name="owner"> Владелец (Визуальный элемент) </param>
        /// <param name="title"> Заголовок окна </param>
        /// <param name="windowContent"> Содержимое окна </param>
        public DialogWindow(Visual owner, string title, UIElement windowContent) : this()
        {
            Title = title;
            // Inserting at index 0 puts the content before any existing children. AddWindowContent
            // does the same, so an element added later comes first in the children order.
            sp.Children.Insert(0, windowContent);
            try
            {
                Window ownerWindow = null;
                //Если owner - не окно найти первый родительский элемент который является окном
                if (owner != null)
                {
                    if (owner is Window)
                    {
                        ownerWindow = (Window)owner;
                    }
                    else
                    {
                        ownerWindow = GUIcommon.FindAncestor<Window>(owner);
                    }
                    // An invisible owner is not assigned, because WPF does not accept a window
                    // that has not been shown as an owner. In that case Owner stays unset.
                    if (ownerWindow != null && ownerWindow.IsVisible)
                    {
                        Owner = ownerWindow;
                    }
                }
                //если владелец не передан, владельцем становится первое видимое активное окно программы
                else if (Application.Current.Windows != null)
                {
                    // The loop stops at the first window that is both visible and active. If no
                    // window qualifies, Owner stays unset.
                    foreach (Window w in Application.Current.Windows)
                    {
                        if (w.IsVisible && w.IsActive)
                        {
                            Owner = w;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GardalorException.Catch(e);
            }
        }

        public bool IsCancelButtonVisible
        {
            get
            {
                return bCancel.Visibility == Visibility.Visible;
            }
            set
            {
                // Collapsed rather than Hidden takes the Cancel button out of the layout, so
                // Select moves to the right edge of the right-aligned button row.
                bCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Добавить UI элемент в окно
        /// </summary>
        /// <param name="element"></param>
        public void AddWindowContent(UIElement element)
        {
            sp.Children.Insert(0, element);
        }

        /// <summary>
        /// Удалить все дочерние элементы из окна
        /// </summary>
        public void ClearChildren()
        {
            sp.Children.Clear();
        }
        #region Close Buttons

        /// <summary>
        /// при нажатии кнопки выбрать окно закрывается, а результат равняется true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws when the window was opened with Show instead of
            // ShowDialog. The empty catch lets Close run in either case.
            try{
              DialogResult = true;
            }
            catch{}
            Close();
        }

        /// <summary>
        /// при нажатии кнопки отменить окно закрывается, а результат равняется false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as Select, with a false result, so Close runs even for a window that
            // was not shown modally.
            try{
              DialogResult = false;
            }
            catch{}
            Close();
        }
        #endregion
    }
}
