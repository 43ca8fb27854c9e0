// Does the dock's part for the libraries: opens the activation screen over a small app store,
// validates and tries to activate the key given on the command line (with the client's first name,
// last name and e-mail where the dock has no client info yet), lists the installed licences and
// prints a translated text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Prism.Events;
using Valreno.T4RDock.Activation;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Mui;
using Valreno.T4RDock.Services;

namespace Valreno.T4RDock.Example
{
    /// <summary>
    /// Takes the key from args[0] and, when the form is needed, the first name, last name and
    /// e-mail from args[1] to args[3].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var walls = new AppModel { Name = "Walls", AppShortName = "WAL", AppCommerceType = AppCommercialType.Paid };
            // AllAppsRepository reads this static store on every access, so this one bundle with
            // its single app is all the view model can find.
            RepositoryOptionProvider.AppsStore = new List<ProductModel> { new ProductModel { Name = "Valrizo Bronze", Guid = "a3c1e5f7-0b2d-4e6f-8a1c-3e5f7b9d1f2a", Type = ProductType.Bundle, Features = { walls } } };

            var events = new EventAggregator();
            var activation = new ActivationViewModel(events, new AllAppsRepository());
            // The handlers are subscribed before Load and before the commands run, so the events
            // those publish are printed.
            events.GetEvent<ErrorOccuredEvent>().Subscribe(e => Console.WriteLine("Error: " + e.Message));
            // Result blocks inside the event handler until the activation finishes.
            events.GetEvent<StartActivationEvent>().Subscribe(() => Console.WriteLine("Activated features: " + string.Join(", ", activation.ActivateAppsAsync().Result)));
            activation.Load();

            // With no arguments, the key is null.
            activation.ActivationKey = args.FirstOrDefault();
            Console.WriteLine("Key: " + activation.ActivationKey);
            // The indexer gives the validation message for the named property, or null when it has
            // none.
            Console.WriteLine("Validation: " + (activation["ActivationKey"] ?? "the key is well formed"));
            // CanExecute is false while the key fails validation, so an invalid key activates
            // nothing.
            if (activation.ActivateCommand.CanExecute(null))
            {
                activation.ActivateCommand.Execute(null);
                // Activating may first switch the content to the client info form. The e-mail is
                // given twice so the confirmation check passes.
                if (activation.CurrentContentTemplate is ClientInfoViewModel form && args.Length >= 4)
                {
                    form.FirstName = args[1];
                    form.LastName = args[2];
                    form.Email = args[3];
                    form.ConfirmedEmail = args[3];
                    form.Newsletter = false;
                    // Continuing raises StartActivationEvent, whose handler above runs the
                    // activation.
                    form.ContinueCommand.Execute(null);
                }
                else if (activation.CurrentContentTemplate is ClientInfoViewModel)
                {
                    Console.WriteLine("Client info is needed: give the first name, last name and e-mail after the key.");
                }
            }

            // Writes the worked-out status into the bundle's app objects, so walls shows it on the
            // next line.
            activation.SetAppActivationStatus(RepositoryOptionProvider.AppsStore.First());
            Console.WriteLine($"Walls: {walls.ActivationStatus}");
            // An empty join gives "", which is printed as "none".
            Console.WriteLine("Installed licences: " + (string.Join(", ", activation.GetAllActiveLicenses().Select(l => $"{l.ActivationKey} ({l.LicenseType}, until {l.ValidUntil:d})")) is var list && list.Length > 0 ? list : "none"));

            // Only this thread's UI culture changes, so the translation asked for on the next line
            // is looked up for German.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            Console.WriteLine("In German: " + MuiHelper.TranslateText("messageActivationKeyWrongFormat", "Activation key is not in the correct format"));
        }
    }
}
