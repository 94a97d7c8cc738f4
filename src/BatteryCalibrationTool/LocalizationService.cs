using System;
using System.Globalization;
using System.Windows.Markup;
namespace BatteryCalibrationTool
{
    /// <summary>
    /// Service for perform localization
    /// </summary>
    public class LocalizationService : MarkupExtension
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LocalizationService()
        {
        }

        /// <summary>
        /// The active Culture
        /// </summary>
        private static string _culture;

        /// <summary>
        /// The active Culture
        /// </summary>
        public static string Culture
        {
            get { return LocalizationService._culture; }
            set { LocalizationService._culture = value; }
        }

        /// <summary>
        /// Indexer Resource Properties
        /// </summary>
        private string _resourceKey;

        /// <summary>
        /// Resource Key for the localizable resource
        /// </summary>
        public string ResourceKey
        {
            get { return _resourceKey; }
            set { _resourceKey = value; }
        }

        /// <summary>
        /// Returns the localized Resource object as the result of the extension
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Culture must be set before this runs, because new CultureInfo(null) throws. A
            // missing key returns null rather than throwing.
            if (string.IsNullOrEmpty(ResourceKey))
            {
                throw new Exception("ResourceKey must be provided");
            }
            else
            {
                return Properties.Resource.ResourceManager.GetObject(ResourceKey, new CultureInfo(LocalizationService.Culture));

            }

        }

        /// <summary>
        /// Gets the localized resource
        /// </summary>
        /// <param name="resourceKey">Key of the resource to be fetched</param>
        /// <returns>The Localised Resource</returns>
        public object GetLocalizedResource(string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey))
            {
                throw new Exception("ResourceKey must be provided");
            }
            else
            {
                return Properties.Resource.ResourceManager.GetObject(resourceKey, new CultureInfo(LocalizationService.Culture));
            }

        }

        /// <summary>
        /// Gets the localized resource
        /// </summary>
        /// <typeparam name="Ttype">The resource type to be fetched</typeparam>
        /// <param name="resourceKey">Key of the resource to be fetched</param>
        /// <returns>The Localised Resource</returns>
        public Ttype GetLocalizedResource<Ttype>(string resourceKey) where Ttype : class
        {
            // Returns null when the key is missing or the resource is not of type Ttype.
            return this.GetLocalizedResource(resourceKey) as Ttype;
        }

    }
}
