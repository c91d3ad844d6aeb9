/*
 * View models for a list of user scenarios with selection, confirmation and run commands.
 * Selecting an item raises its event with its Id, and the list's handler clears IsActive on every
 * other item, so only that one is left marked active. Items that need no confirmation run at once
 * through the shared run command, which receives the item view model. Items that need confirmation
 * stay active until RunScenarioCommand or CancelScenarioCommand is used. DeactivateScenarios has
 * an event-handler signature, so it can be attached to an outside event to clear all items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Gardalor.Scenario;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    public class ScenarioListVm : BaseViewModel
    {
        public ObservableCollection<UserScenarioVm> Scenarios
        {
            get => NotifyPropertyGet(() => Scenarios);
            set => NotifyPropertySet(() => Scenarios, value);
        }

        public int SelectedScenarioIndex
        {
            get => NotifyPropertyGet(() => SelectedScenarioIndex);
            set => NotifyPropertySet(() => SelectedScenarioIndex, value);
        }

        public ScenarioListVm(List<UserScenario> scenarios, ICommand runScenarioCommand)
        {
            Scenarios = new ObservableCollection<UserScenarioVm>();
            foreach (var scenario in scenarios)
            {
                var vm = new UserScenarioVm(scenario, runScenarioCommand);
                // Each item reports its own selection back here, which is how the list keeps other
                // items inactive.
                vm.SelectedScenarioChanged += OnSelectedScenarioChanged;
                Scenarios.Add(vm);
            }
        }

        /// <summary>
        /// Clears every item, including the selected one, unlike the selection handler.
        /// </summary>
        public void DeactivateScenarios(object sender, EventArgs e)
        {
            foreach (var scenario in Scenarios)
            {
                scenario.IsActive = false;
            }
        }

        private void OnSelectedScenarioChanged(Guid selectedScenarioId)
        {
            // Matching is by Id, so two items sharing an Id would both remain active.
            foreach (var scenario in Scenarios.Where(scenario => scenario.Id != selectedScenarioId))
            {
                scenario.IsActive = false;
            }
        }

    }

    public class UserScenarioVm : BaseViewModel
    {
        private ICommand _runScenarioCommand;

        public event Action<Guid> SelectedScenarioChanged;

        public string Name
        {
            get => NotifyPropertyGet(() => Name);
            set => NotifyPropertySet(() => Name, value);
        }

        public Guid Id
        {
            get => NotifyPropertyGet(() => Id);
            set => NotifyPropertySet(() => Id, value);
        }

        public bool NeedConfirmation
        {
            get => NotifyPropertyGet(() => NeedConfirmation);
            set => NotifyPropertySet(() => NeedConfirmation, value);
        }

        public bool IsActive
        {
            get => NotifyPropertyGet(() => IsActive);
            set => NotifyPropertySet(() => IsActive, value);
        }

        public ICommand SelectScenarioCommand { get; }

        public ICommand RunScenarioCommand { get; }

        public ICommand CancelScenarioCommand { get; }

        public UserScenarioVm(UserScenario scenario, ICommand runScenarioCommand)
        {
            Name = scenario.Name;
            Id = scenario.Id;
            NeedConfirmation = scenario.NeedConfirmation;
            _runScenarioCommand = runScenarioCommand;
            RunScenarioCommand = new RelayCommand(RunScenario);
            SelectScenarioCommand = new RelayCommand(SelectScenario);
            CancelScenarioCommand = new RelayCommand(CancelScenario);
            IsActive = false;
        }

        private void CancelScenario(object o)
        {
            IsActive = false;
        }

        private void RunScenario(object obj)
        {
            // The shared command gets this view model, not the UserScenario it was built from, so
            // it reads Name, Id and the other properties from here.
            _runScenarioCommand.Execute(this);
        }

        private void SelectScenario(object o)
        {
            // The event is raised before IsActive is set, so other items are deactivated first,
            // and this item ends up active even if a handler changed it.
            SelectedScenarioChanged?.Invoke(Id);
            IsActive = true;
            if (NeedConfirmation)
            {
                return;
            }
            // Goes through RunScenario, which ignores its argument and forwards this item to the
            // shared run command.
            RunScenarioCommand.Execute(this);
        }
    }
}
