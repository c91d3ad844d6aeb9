/*
 * Holds the display state of one detected issue for WPF binding: severity, time, description,
 * sources and help notes. The constructor builds a help-note view model from the given steps,
 * joins their texts into Recomendations, and wires three commands to private handlers. Opening the
 * help sets IsNoteChecked, and the help view model's NeedClose event clears it. Expanding and
 * removing are reported to the owner through IssueHasBeenExpandedByUser and
 * IssueHasBeenRemovedByUser. The backed property setters skip unchanged values, so PropertyChanged
 * fires only on real changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Gardalor.GUI.SelfDiagnostics.Annotations;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.SelfDiagnostics.Models
{
    public sealed class IssueModel : INotifyPropertyChanged
    {
        bool _isNoteChecked;
        bool _isExpanded;
        bool _isCritical;
        string _description;
        bool _isResolved;
        DateTime _dateTime;

        public IssueModel(IReadOnlyCollection<HelpfulNoteStep> helpfulNoteSteps, string helpfulNoteTitle)
        {
            NotificationHelpfulNoteViewModel = new NotificationHelpfulNoteViewModel
                                               {
                                                   Title = helpfulNoteTitle,
                                                   HelpfulNoteSteps = helpfulNoteSteps
                                               };
            HelpfulNoteTitle = helpfulNoteTitle;
            CheckNoteCommand = new RelayCommand(OnCheckNoteCommand);
            ChangeExpandedStateCommand = new RelayCommand(OnChangeExpandedStateCommand);
            RemoveNotificationCommand = new RelayCommand(OnRemoveNotificationCommand);
            // Subscribing here ties the help view model's close request back to IsNoteChecked, so
            // closing the help resets the flag without the view touching this model.
            NotificationHelpfulNoteViewModel.NeedClose += OnNeedClose;
            // The field already defaults to false, so this assignment returns early and raises no
            // PropertyChanged.
            IsExpanded = false;
            InitiatorsNames = new ObservableCollection<string>();
            Recomendations = string.Empty;

            foreach (HelpfulNoteStep helpfulNoteStep in helpfulNoteSteps)
            {
                // Each step's text is followed by CRLF; for steps "A" and "B" the loop yields
                // "A\r\nB\r\n".
                Recomendations += helpfulNoteStep.Text + "\r\n";
            }

            // Trimming drops the trailing CRLF and any leading line breaks, giving "A\r\nB"; with
            // no steps the result stays empty.
            Recomendations = Recomendations.TrimEnd('\r', '\n').TrimStart('\r', '\n');
        }

        public event EventHandler IssueHasBeenRemovedByUser;

        public event EventHandler IssueHasBeenExpandedByUser;

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // Equal values return before notifying, so bindings are not refreshed needlessly.
                if (value == _isExpanded) return;

                _isExpanded = value;

                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> InitiatorsNames { get; set; }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged, unlike the backed
        /// properties.
        /// </summary>
        public bool IsInitiatorsVisible { get; set; }

        public ICommand ChangeExpandedStateCommand { get; internal set; }

        public ICommand CheckNoteCommand { get; set; }

        public IssueStatus IssueStatus { get; set; }

        public bool IsCritical
        {
            get
            {
                return _isCritical;
            }
            set
            {
                if (value == _isCritical) return;

                _isCritical = value;

                OnPropertyChanged();
            }
        }

        public string Title { get; set; }

        public string Recomendations { get; set; }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value == _description) return;

                _description = value;

                OnPropertyChanged();
            }
        }

        public DateTime DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                if (value
                    == _dateTime) return;

                _dateTime = value;
                OnPropertyChanged();
            }
        }

        public string HelpfulNoteTitle { get; set; }

        public List<HelpfulNoteStep> HelpfulNoteSteps { get; set; }

        public IssueCode IssueCode { get; set; }

        public NotificationHelpfulNoteViewModel NotificationHelpfulNoteViewModel { get; set; }

        public bool IsNoteChecked
        {
            get
            {
                return _isNoteChecked;
            }

            set
            {
                if (_isNoteChecked == value) return;

                _isNoteChecked = value;
                OnPropertyChanged();
            }
        }


        public ICommand RemoveNotificationCommand { get; internal set; }

        public bool IsResolved
        {
            get
            {
                return _isResolved;
            }
            set
            {
                if (value == _isResolved) return;
                _isResolved = value;
                OnPropertyChanged();
            }
        }

        public void AddInitiator(string initiatorName)
        {
            // Names are kept unique; adding an existing name changes nothing and raises no
            // collection change.
            if (!InitiatorsNames.Contains(initiatorName))
            {
                InitiatorsNames.Add(initiatorName);
            }
        }

        public void RemoveInitiator(string initiatorName)
        {
            if (InitiatorsNames.Contains(initiatorName))
            {
                // Only the first match is removed, which is enough because AddInitiator keeps
                // names unique.
                InitiatorsNames.Remove(initiatorName);
            }
        }

        public bool HasInitiators()
        {
            return InitiatorsNames.Any();
        }

        void OnCheckNoteCommand(object obj)
        {
            IsNoteChecked = true;
        }

        /// <summary>
        /// Closing the help view unchecks the note, pairing with OnCheckNoteCommand, which sets it.
        /// </summary>
        void OnNeedClose(object sender, EventArgs eventArgs)
        {
            IsNoteChecked = false;
        }

        void OnRemoveNotificationCommand(object obj)
        {
            OnNeedRemoveNotification();
        }

        /// <summary>
        /// Flips expansion; only a change to expanded notifies the owner, so collapsing raises no
        /// IssueHasBeenExpandedByUser.
        /// </summary>
        void OnChangeExpandedStateCommand(object obj)
        {
            IsExpanded = !IsExpanded;

            if (IsExpanded)
            {
                OnIssueHasBeenExpandedbyUser();
            }
        }

        void OnNeedRemoveNotification()
        {
            // Raised with this model as sender so a listener can tell which notice to drop; with
            // no subscriber nothing happens.
            IssueHasBeenRemovedByUser?.Invoke(this, EventArgs.Empty);
        }

        void OnIssueHasBeenExpandedbyUser()
        {
            IssueHasBeenExpandedByUser?.Invoke(this, EventArgs.Empty);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter reports itself
        /// without a string literal.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
