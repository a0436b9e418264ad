using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using FluentMigrator;
using Nop.Core;
using Nop.Data.Extensions;
using Nop.Data.Migrations;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Data.Migrations
{
    [NopMigration("2022/01/01 15:04:23:6451431", 
        "MelveVo.WarrantyRegistration base schema", 
        MigrationProcessType.Installation)]
    public class SchemaMigration : Migration
    {

        #region Ctor

        public SchemaMigration()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Collect the UP migration expressions for the warranty request table
        /// </summary>
        public override void Up()
        {
            //delete existing table
            DeleteTableIfExists();

            //create table
            _ = Create.TableFor<WarrantyRequest>();
        }

        /// <summary>
        /// Collects the DOWN migration expressions
        /// </summary>
        public override void Down()
        {
            //delete schema
            DeleteTableIfExists();
        }

        private void DeleteTableIfExists()
        {
            if (Schema.Table(WarrantyRegistrationDefaults.TableName).Column(nameof(BaseEntity.Id)).Exists())
            {
                Delete.Table(WarrantyRegistrationDefaults.TableName);
            }
        }

        #endregion
    }
}
