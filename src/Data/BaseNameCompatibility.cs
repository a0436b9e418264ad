/*
 * Maps the WarrantyRequest entity to the table name in WarrantyRegistrationDefaults for the data
 * layer, and renames no columns.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Nop.Data.Mapping;
using System;
using System.Collections.Generic;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Data
{
    public class BaseNameCompatibility : INameCompatibility
    {
        #region Properties

        /// <summary>
        /// A new dictionary is built on each read of the property.
        /// </summary>
        public Dictionary<Type, string> TableNames => new()
        {
            { typeof(WarrantyRequest), WarrantyRegistrationDefaults.TableName}
        };

        public Dictionary<(Type, string), string> ColumnName => new();

        #endregion
    }
}
