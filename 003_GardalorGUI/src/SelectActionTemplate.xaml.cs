/*
 * Shows a title, an optional subtitle and a content panel. Changes to the Title and SubTitle
 * dependency properties are watched through property descriptors and copied into the lTitle and
 * lSubTitle text blocks. The watchers are attached in the constructor, dropped on Unloaded and
 * attached again on Loaded. Content is added by appending to the svContent panel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
	[Obsolete("Use GUISDK.Controls.McStyledContentControl instead")]
	public partial class SelectActionTemplate : UserControl
	{
		public static DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof (string), typeof (SelectActionTemplate), new PropertyMetadata(string.Empty));

		public static DependencyProperty SubTitleProperty =
			DependencyProperty.Register("SubTitle", typeof (string), typeof (SelectActionTemplate), new PropertyMetadata(string.Empty));

		public SelectActionTemplate()
		{
			InitializeComponent();
			DependencyPropertyDescriptor.FromProperty(TitleProperty, typeof(SelectActionTemplate)).AddValueChanged(this, OnTitleChanged);
			DependencyPropertyDescriptor.FromProperty(SubTitleProperty, typeof(SelectActionTemplate)).AddValueChanged(this, OnSubTitleChanged);
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			var title = DependencyPropertyDescriptor.FromProperty(TitleProperty, typeof(SelectActionTemplate));
			var subTitle = DependencyPropertyDescriptor.FromProperty(SubTitleProperty, typeof(SelectActionTemplate));
			// Removing before adding keeps a single subscription per handler, because Loaded also
			// fires after the constructor has already subscribed and can fire again each time the
			// control re-enters the tree.
			title.RemoveValueChanged(this, OnTitleChanged);
			title.AddValueChanged(this, OnTitleChanged);
			subTitle.RemoveValueChanged(this, OnSubTitleChanged);
			subTitle.AddValueChanged(this, OnSubTitleChanged);
		}

		/// <summary>
		/// Detaching on unload means the descriptor's handler list stops referring to this control
		/// while it is out of the tree.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			DependencyPropertyDescriptor.FromProperty(TitleProperty, typeof(SelectActionTemplate)).RemoveValueChanged(this, OnTitleChanged);
			DependencyPropertyDescriptor.FromProperty(SubTitleProperty, typeof(SelectActionTemplate)).RemoveValueChanged(this, OnSubTitleChanged);
		}

		private void OnTitleChanged(object sender, EventArgs e)
		{
			lTitle.Text = (string)GetValue(TitleProperty);
		}

		private void OnSubTitleChanged(object sender, EventArgs e)
		{
			// This goes through the CLR SubTitle setter, which updates the label. That setter
			// never calls SetValue, so assigning SubTitle in code leaves SubTitleProperty
			// unchanged.
			SubTitle = (string)GetValue(SubTitleProperty);
		}

		public string Title
		{
			get { return (string) GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public string SubTitle
		{
			// The getter reads the label, and a null or empty value only collapses it, so the
			// earlier text is still returned afterwards.
			get { return lSubTitle.Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					lSubTitle.Visibility = Visibility.Collapsed;
				}
				else
				{
					lSubTitle.Text = value;
					lSubTitle.Visibility = Visibility.Visible;
				}
			}
		}

		public FrameworkElement TemplateContent
		{
			// Returns the first child only. The setter appends, so assigning twice keeps both
			// children and this still returns the first; call ClearContent before replacing
			// content.
			get { return svContent.Children.Count == 0 ? null : svContent.Children[0] as FrameworkElement; }
			set { svContent.Children.Add(value); }
		}

		public void ClearContent()
		{
			svContent.Children.Clear();
		}
	}
}
