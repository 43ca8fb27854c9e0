using System.Collections.Generic;

namespace Valreno.T4RDock.Models
{
    public class ProductModel
    {
        /// <summary>
        /// GetProductByName matches on Guid first. It falls back to Name and AppShortName only when
        /// no Guid matches.
        /// </summary>
        public string Guid { get; set; }
        public string Name { get; set; }
        public string AppShortName { get; set; }
        /// <summary>
        /// Products is filled for a Suite.
        /// </summary>
        public ProductType Type { get; set; }

        /// <summary>The apps of the product.</summary>
        public List<AppModel> Features { get; set; } = new List<AppModel>();

        /// <summary>The products of a suite.</summary>
        public List<ProductModel> Products { get; set; } = new List<ProductModel>();

        /// <summary>The installed version of the product; empty while it is not installed.</summary>
        public string InstalledVersion { get; set; }
    }
}
