// Stand-in for nopCommerce's Nop.Core.Domain: the entities and settings the plugin touches, in plain form.
using System;
using System.Collections.Generic;
using Nop.Core.Configuration;

namespace Nop.Core.Domain.Stores
{
    public class Store : BaseEntity
    {
        public string Name { get; set; }
        public string Url { get; set; }
        /// <summary>Host name of requests served by this store</summary>
        public string Hosts { get; set; }
    }
}

namespace Nop.Core.Domain.Localization
{
    public class Language : BaseEntity
    {
        public string Name { get; set; }
    }

    public class LocaleStringResource : BaseEntity
    {
        public int LanguageId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceValue { get; set; }
    }

    /// <summary>A localized value of an entity's property; settings use the store id as <see cref="EntityId"/></summary>
    public class LocalizedProperty : BaseEntity
    {
        public string LocaleKeyGroup { get; set; }
        public string LocaleKey { get; set; }
        public int EntityId { get; set; }
        public int LanguageId { get; set; }
        public string LocaleValue { get; set; }
    }
}

namespace Nop.Core.Domain.Configuration
{
    public class Setting : BaseEntity
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int StoreId { get; set; }
    }
}

namespace Nop.Core.Domain.Cms
{
    public class WidgetSettings : ISettings
    {
        public List<string> ActiveWidgetSystemNames { get; set; } = new();
    }
}

namespace Nop.Core.Domain.Catalog
{
    public enum ProductType
    {
        SimpleProduct = 5,
        GroupedProduct = 10
    }

    public class Product : BaseEntity
    {
        public string Name { get; set; }
        public string Sku { get; set; }
        public ProductType ProductType { get; set; }
        /// <summary>
        /// Each product carries one category id and one manufacturer id here. nopCommerce links
        /// products to categories and manufacturers through separate mapping tables, so a product
        /// there can belong to several.
        /// </summary>
        public int CategoryId { get; set; }
        public int ManufacturerId { get; set; }
        public decimal Price { get; set; }
    }

    public class Category : BaseEntity
    {
        public string Name { get; set; }
    }

    public class Manufacturer : BaseEntity
    {
        public string Name { get; set; }
    }

    public class CatalogSettings : ISettings
    {
        public bool IgnoreStoreLimitations { get; set; }
    }
}

namespace Nop.Core.Domain.Directory
{
    public class Country : BaseEntity
    {
        public string Name { get; set; }
    }
}

namespace Nop.Core.Domain.Common
{
    public class Address : BaseEntity
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public int? CountryId { get; set; }
        public int? StateProvinceId { get; set; }
        public string City { get; set; }
        public string Address1 { get; set; }
        public string ZipPostalCode { get; set; }
        public string PhoneNumber { get; set; }
        public string CustomAttributes { get; set; }
        public DateTime CreatedOnUtc { get; set; }
    }

    public class AddressAttribute : BaseEntity
    {
        public string Name { get; set; }
        public bool IsRequired { get; set; }
    }

    public class AddressAttributeValue : BaseEntity { }

    public class AddressSettings : ISettings { }
}

namespace Nop.Core.Domain.Customers
{
    public class Customer : BaseEntity
    {
        public string Email { get; set; }
        /// <summary>
        /// These are plain flags here, where nopCommerce derives registration and administrator
        /// rights from the customer's roles.
        /// </summary>
        public bool IsRegistered { get; set; }
        public bool IsAdministrator { get; set; }
        public int? ShippingAddressId { get; set; }
        public List<int> AddressIds { get; set; } = new();
    }

    public class CustomerSettings : ISettings
    {
        public bool NewsletterEnabled { get; set; } = true;
    }
}

namespace Nop.Core.Domain.Orders
{
    public class Order : BaseEntity
    {
        public int StoreId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// Orders hold bare product ids here, where nopCommerce has order item entities with a
        /// quantity and a price per line.
        /// </summary>
        public List<int> ProductIds { get; set; } = new();
        public DateTime CreatedOnUtc { get; set; }
    }
}

namespace Nop.Core.Domain.Messages
{
    public class NewsLetterSubscription : BaseEntity
    {
        public Guid NewsLetterSubscriptionGuid { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public int StoreId { get; set; }
        public DateTime CreatedOnUtc { get; set; }
    }
}

namespace Nop.Core.Domain.Gdpr
{
    public enum GdprRequestType
    {
        ConsentAgree = 1
    }

    public class GdprLog : BaseEntity
    {
        public int CustomerId { get; set; }
        public int ConsentId { get; set; }
        public GdprRequestType RequestType { get; set; }
        public string RequestDetails { get; set; }
    }

    public class GdprSettings : ISettings
    {
        public bool GdprEnabled { get; set; } = true;
        public bool LogNewsletterConsent { get; set; } = true;
    }
}

namespace Nop.Core.Domain.Security
{
    public class CaptchaSettings : ISettings
    {
        public bool Enabled { get; set; }
        public bool ShowOnRegistrationPage { get; set; } = true;
    }

    public class SecuritySettings : ISettings
    {
        public bool HoneypotEnabled { get; set; }
        public string HoneypotInputName { get; set; } = "hpinput";
    }
}
