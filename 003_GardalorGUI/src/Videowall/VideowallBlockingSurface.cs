/*
 * Builds an overlay whose content is picked from its resources by surface type. The given text is
 * wrapped in a view model that becomes the DataContext. PopupText and LoadingIndicator turn
 * ShouldBlocking off, while the other types keep its default. LoadingIndicator is also docked at
 * the bottom centre. The view model exposes the text and the chosen content through
 * BaseViewModel's notifying helpers.
 */
using System.Windows;
using System.Windows.Controls;
using GUISDK.Helpers;
using System.Linq.Expressions;


namespace Gardalor.GUI.Videowall
{
    /// <summary>
    /// Представляет блокирующую поверхность для видеостены, показывает ошибки,
    /// индикатор загрузки, текст поп-ап на видеостене
    /// </summary>
    public partial class VideowallBlockingSurface
    {
        public VideowallBlockingSurface(VideowallBlockingSurfaceEnum type, string text)
        {
            InitializeComponent();

            var dataContext = new VideowallBlockingSurfaceVm {Text = text};

            // Stays null for any type not handled below, leaving ContentSurface null.
            ContentControl cc = null;

            switch (type)
            {
                case VideowallBlockingSurfaceEnum.Error:
                    cc = (ContentControl) Resources["ContentControlError"];
                    break;

                case VideowallBlockingSurfaceEnum.PopupText:
                    ShouldBlocking = false;
                    cc = (ContentControl) Resources["ContentControlPopupText"];
                    break;

                case VideowallBlockingSurfaceEnum.BlockingLoadingIndicator:
                    cc = (ContentControl) Resources["ContentControlBlockingLoadingIndicator"];
                    break;

                case VideowallBlockingSurfaceEnum.LoadingIndicator:
                    cc = (ContentControl) Resources["ContentControlLoadingIndicator"];
                    ShouldBlocking = false;
                    // The non-blocking indicator is docked at the bottom centre instead of filling
                    // the surface.
                    VerticalAlignment = VerticalAlignment.Bottom;
                    HorizontalAlignment = HorizontalAlignment.Center;
                    break;

                case VideowallBlockingSurfaceEnum.Empty:
                    cc = (ContentControl)Resources["ContentControlEmpty"];
                    break;
            }

            dataContext.ContentSurface = cc;
            // Assigned last, so bindings see both Text and ContentSurface already filled in.
            DataContext = dataContext;
        }
    }

    class VideowallBlockingSurfaceVm : BaseViewModel
    {
        public string Text
        {
            // Reads and writes go through BaseViewModel helpers that take the property as an
            // expression, so setting the value raises change notification.
            get { return NotifyPropertyGet(() => Text); }
            set { NotifyPropertySet(() => Text, value); }
        }

        public ContentControl ContentSurface
        {
            get { return NotifyPropertyGet(() => ContentSurface); }
            set { NotifyPropertySet(() => ContentSurface, value); }
        }
    }
}
