/*
 * Backs the client registration form. The constructor loads the stored client info, or starts a
 * blank one, and the form's properties read and write that object in place. The indexer validates
 * each field, and ContinueCommand stays disabled while HasErrorsLocal finds any field message.
 * Running the command writes the edited info back into the stored data and publishes
 * ContinueActivationEvent so the activation can go on.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Prism.Events;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;
using Valreno.T4RDock.Models.Helper;
using Valreno.T4RDock.Mui;
using Valreno.T4RDock.Repositories;

namespace Valreno.T4RDock.Activation
{
    /// <summary>
    /// The client's registration form; continuing saves the client info and goes on with the activation.
    /// </summary>
    public class ClientInfoViewModel : ViewModelBaseWithUIValidation, IViewModel, IDataErrorInfo
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRepository<ClientInfoProvider> _clientInfoRepository;
        /// <summary>
        /// Kept apart from ClientInfo, since the confirmation is only compared with Email and never
        /// saved.
        /// </summary>
        private string _confirmedEmail;

        public ClientInfoViewModel(IEventAggregator eventAggregator, IRepository<ClientInfoProvider> clientInfoRepository)
        {
            _eventAggregator = eventAggregator;
            _clientInfoRepository = clientInfoRepository;
            ClientInfo = clientInfoRepository.Load().ClientInfo ?? new ClientInfoModel();
            // Starting the confirmation at the stored e-mail lets a returning client pass the
            // match check without typing it again.
            _confirmedEmail = ClientInfo.Email;
            // HasErrorsLocal asks the indexer about every non-indexed public property, and WPF
            // asks for the command's state again whenever it suggests a requery.
            ContinueCommand = new RelayCommandWithRS(Continue, _ => !HasErrorsLocal());
        }

        public Dispatcher ParentDispatcher { get; set; }

        public ICommand ContinueCommand { get; }

        public ClientInfoModel ClientInfo { get; }

        public string FirstName
        {
            get { return ClientInfo.FirstName; }
            set { ClientInfo.FirstName = value; OnPropertyChanged(nameof(FirstName)); }
        }

        public string LastName
        {
            get { return ClientInfo.LastName; }
            set { ClientInfo.LastName = value; OnPropertyChanged(nameof(LastName)); }
        }

        public string Email
        {
            get { return ClientInfo.Email; }
            set { ClientInfo.Email = value; OnPropertyChanged(nameof(Email)); }
        }

        public string ConfirmedEmail
        {
            get { return _confirmedEmail; }
            set { _confirmedEmail = value; OnPropertyChanged(nameof(ConfirmedEmail)); }
        }

        public string CurrentCountry
        {
            get { return ClientInfo.Country; }
            set { ClientInfo.Country = value; OnPropertyChanged(nameof(CurrentCountry)); }
        }

        public bool? Newsletter
        {
            get { return ClientInfo.Newsletter; }
            set { ClientInfo.Newsletter = value; OnPropertyChanged(nameof(Newsletter)); }
        }

        /// <summary>
        /// Null here means there is no object-wide message; every field check is made by the
        /// indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                // A null result means the field is valid; properties not listed, such as
                // ClientInfo or ContinueCommand, are never in error.
                switch (columnName)
                {
                    case nameof(FirstName):
                        return string.IsNullOrWhiteSpace(FirstName) ? MuiHelper.TranslateText("messageFirstNameRequired", "First name is required") : null;
                    case nameof(LastName):
                        return string.IsNullOrWhiteSpace(LastName) ? MuiHelper.TranslateText("messageLastNameRequired", "Last name is required") : null;
                    case nameof(Email):
                        return ValidationUtils.EmailValidationUtils.IsValidEmail(Email) ? null : MuiHelper.TranslateText("messageEmailNotValid", "E-mail address is not valid");
                    case nameof(ConfirmedEmail):
                        // This is plain string equality, so a difference in letter case alone
                        // makes the addresses mismatch.
                        return ConfirmedEmail == Email ? null : MuiHelper.TranslateText("messageEmailsDoNotMatch", "E-mail addresses do not match");
                    case nameof(Newsletter):
                        // Null stands for no choice yet; both true and false pass.
                        return Newsletter.HasValue ? null : MuiHelper.TranslateText("messageNewsletterChoiceRequired", "Please choose whether you want the newsletter");
                    default:
                        return null;
                }
            }
        }

        private void Continue(object obj)
        {
            // Loading again and replacing only ClientInfo keeps whatever else the stored data
            // holds. Saving before publishing means a handler that loads the repository finds the
            // new info.
            var clientInfoData = _clientInfoRepository.Load();
            clientInfoData.ClientInfo = ClientInfo;
            _clientInfoRepository.Save(clientInfoData);
            _eventAggregator.GetEvent<ContinueActivationEvent>().Publish();
        }
    }
}
