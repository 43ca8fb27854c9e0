/*
 * Shows the network license currently checked out from the distributor and lets the user return
 * it. The checkout, its expiry and its feature list are captured once in the constructor. Checkin
 * relinquishes the checkout, then publishes ReloadActivatedAppsEvent so the license lists are
 * reread and ShowNlmMainViewEvent to go back to the main view. Cancel only goes back to that view.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Valreno.T4RDock.Activation.Events;
using Valreno.T4RDock.Models.BaseClasses;
using Valreno.T4RDock.Repositories;
using Prism.Events;
using System.Windows.Threading;
using System.Windows;
using Valreno.T4RDock.Mui;
using Valreno.T4RDock.Services.Logger;
using Sp.Agent;
using Sp.Agent.Distributor;

namespace Valreno.T4RDock.Activation
{
    public class CurrentCheckoutViewModel : ModelBase, IViewModel
    {
        private ICheckout _checkout;
        private DateTime _validUntil;
        private IEventAggregator _eventAggregator;
        public Dispatcher ParentDispatcher { get; set; }

        public CurrentCheckoutViewModel(IEventAggregator eventAggregator)
        {
            // ValidUntil and Features are copied from the checkout once, here, and are not
            // refreshed later.
            Checkout.TryGetCurrent(out _checkout);
            ValidUntil = _checkout.ValidUntil;
            _eventAggregator = eventAggregator;

            Features = new ObservableCollection<string>(_checkout.Features);

            CheckinCommand = new RelayCommand(Checkin);
            CancelCommand = new RelayCommand(GoBackToAvailableCheckouts);
        }

        private static ICheckoutContext Checkout
        {
            get { return SpAgent.Distributed.Checkout; }
        }

        public ICommand CheckinCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public DateTime ValidUntil
        {
            get { return _validUntil; }
            set
            {
                _validUntil = value;
                OnPropertyChanged("ValidUntil");
            }
        }
        public ObservableCollection<string> Features { get; set; }

        public void Checkin(object obj)
        {
            try
            {
                // Events are published only after Relinquish succeeds, so a failed check-in leaves
                // the view and license lists as they were.
                _checkout.Relinquish();
                _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();
                _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Publish();
            }
            catch (DistributorRequestException ex)
            {
                // Distributor request failures show a translated message about contacting the
                // server; other exceptions show their own message after a translated prefix.
                LoggerInternal.WriteLine("ErrId:4d0da04fcc85453b946bdbe2b68412b7\nUnexpected error occurred", ex, LogMessageType.Error);
                MessageBox.Show(MuiHelper.TranslateText("messageDistributionServerContactIssue", "There has been an issue contacting your distributor server. Please try again. If the problem persists, please contact your system administrator."));
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:0a0bee3af0514a1dba7ee7b543c36421\nUnexpected error occurred", ex, LogMessageType.Error);
                MessageBox.Show(MuiHelper.TranslateText("labelErrorMessage", "Error:") + " " + ex.Message);
            }
        }

        /// <summary>
        /// Goes back to the main view without relinquishing the checkout.
        /// </summary>
        private void GoBackToAvailableCheckouts(object obj)
        {
            _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Publish();
        }
    }
}
