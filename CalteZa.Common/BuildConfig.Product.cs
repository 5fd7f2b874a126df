/*
 * Build settings: version and configuration constants, the list of product types, and the product
 * and project name this build selects.
 */
namespace CalteZa.Utilities
{
    public static class BuildConfig
    {
        public const string Version = "6.00.0.0";
        public const string Configuration = "Product";

        public enum ProductType
        {
            PA_MiniDSP,
            HA_MiniDSP,
            HA_DAP,
            HA_MicroDSP,
            Shadowbrook,
            MM,
            ADS,
            V4QP,
            V2EVM
        }
        /// <summary>
        /// These are static fields, not constants, so unlike the two above they can be reassigned
        /// at run time.
        /// </summary>
        public static ProductType Product = ProductType.HA_MiniDSP;
        public static string ProjectName = "PurePath Studio (Home Audio) MiniDSP";
                                         
    }

}
