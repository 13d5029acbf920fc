/*
 * Marks a class with a Type and a SpecialOffer flag. Only the two-argument constructor sets the
 * flag.
 */
using System;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP.UI
{
	[AttributeUsage(AttributeTargets.Class)]
	public class IAPProductMenuAttribute : Attribute
	{
		public readonly Type Type;
		
		public readonly bool SpecialOffer;

		/// <summary>
		/// With this constructor, SpecialOffer keeps its default value of false.
		/// </summary>
		public IAPProductMenuAttribute(Type type)
		{
			this.Type = type;
		}

		public IAPProductMenuAttribute(Type type , bool specialOffer)
		{
			this.Type = type;
			this.SpecialOffer = specialOffer;
		}
	}
}
