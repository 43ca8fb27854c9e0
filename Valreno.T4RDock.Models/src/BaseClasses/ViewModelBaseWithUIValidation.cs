using System.ComponentModel;
using System.Linq;

namespace Valreno.T4RDock.Models.BaseClasses
{
    public abstract class ViewModelBaseWithUIValidation : ModelBase
    {
        /// <summary>
        /// True when the view model's IDataErrorInfo indexer gives a message for any of its properties.
        /// </summary>
        public bool HasErrorsLocal()
        {
            // Gives false when the subclass lacks IDataErrorInfo. Indexers are skipped, and every
            // other public property, Error included, is checked by name on each call.
            return this is IDataErrorInfo errorInfo
                && GetType().GetProperties()
                    .Where(p => p.GetIndexParameters().Length == 0)
                    .Any(p => !string.IsNullOrEmpty(errorInfo[p.Name]));
        }
    }
}
