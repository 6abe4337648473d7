using System;
using System.Collections.Generic;
using System.Linq;

namespace MELDADEX.APP.Core.Shared.Helper
{
    /// <summary>
    /// The captions the user gave the custom columns.
    /// </summary>
    public static class CustomCaptionHelper
    {
        private static readonly IDictionary<CustomCaptionStyleCustomer, string> customerCustomCaptions =
            Enum.GetValues(typeof(CustomCaptionStyleCustomer)).Cast<CustomCaptionStyleCustomer>()
                .ToDictionary(column => column, column => string.Empty);

        /// <summary>
        /// The caption of each custom customer column; an empty caption leaves the column out of
        /// the customer grid.
        /// </summary>
        public static IDictionary<CustomCaptionStyleCustomer, string> CustomerCustomCaptions
        {
            get { return customerCustomCaptions; }
        }
    }
}
