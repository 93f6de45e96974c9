/*
 * Contract for a purchasable shop product: store id, texts, rewards, time limit, discount and
 * boost labels with amounts, Unity product type and shop category.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Shop;
using Promises;

namespace Pelsara.Mirage.IAP
{
    public interface IProduct
    {
        #region Properties
        int Id { get; }
        string ProductId { get; }
        string Title { get; }
        string Description { get; }
        List<Reward> Rewards { get; }
        bool Limited { get; }
        DateTime Expiration { get; }
        bool IsDeck { get; }
        bool IsDiscounted { get; }
        string DiscountLabel { get; }
        int DiscountedAmount { get; }
        bool IsBoosted { get; }
        string BoostLabel { get; }
        int BoostedAmount { get; }
        ProductType ProductType { get; }
        ShopCategory Category { get; }
        #endregion

        /// <summary>
        /// Sets the numeric Id, which is separate from the string ProductId.
        /// </summary>
        void Initialize(int id);
        /// <summary>
        /// Takes in data from another product instance.
        /// </summary>
        void Update(IProduct product);
        /// <summary>
        /// Returns a promise for the purchase attempt.
        /// </summary>
        IPromise Purchase();
    }
}
