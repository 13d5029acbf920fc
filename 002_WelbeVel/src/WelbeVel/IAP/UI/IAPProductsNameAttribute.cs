using System;
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP.UI
{
	/// <summary>
	/// Will automatically assign the ProductsName menu with IAP products.
	/// 
	/// If you have a custom type of product, pass through the type to get all IAPProducts that inherit from it.
	/// </summary>
	public class IAPProductsNameAttribute : PropertyAttribute
	{
		protected Type productType;

		public IAPProductsNameAttribute()
		{
			// Default lists every IAPProduct subclass.
			productType = typeof(IAPProduct);
		}

		public IAPProductsNameAttribute(Type customType)
		{
			// No null check is made here; the passed type is returned unchanged by ProductType.
			productType = customType;
		}

		public virtual Type ProductType
		{
			get { return productType; }
		}
	}

	public class IAPSpecialOfferMenuAttribute : IAPProductsNameAttribute
	{
		public IAPSpecialOfferMenuAttribute()
		{
			// Replaces the base default so the menu lists only products inheriting from
			// SpecialOfferBase.
			productType = typeof(SpecialOfferBase);
		}
	}
}
