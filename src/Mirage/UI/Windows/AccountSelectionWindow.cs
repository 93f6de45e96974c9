using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Account;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Lists the accounts a sign-in may open, one row each. The promise resolves with the account
    /// of the row the player selects, after the window closes.
    /// </summary>
    public class AccountSelectionWindow : Window
    {
        [SerializeField]
        private LayoutGroup accountLayoutGroup;

        [SerializeField]
        private AccountVisualizer accountVisualizer;

        public static IPromise<IAccountData> Show(List<IAccountData> accounts)
        {
            return Service<IWindowService>.Instance.GetWindow<AccountSelectionWindow>().Display(accounts);
        }

        private IPromise<IAccountData> Display(List<IAccountData> accounts)
        {
            Promise<IAccountData> promise = new Promise<IAccountData>();
            accountLayoutGroup.Populate<IAccountData, AccountVisualizer>(accounts, accountVisualizer.gameObject, visualizer =>
            {
                visualizer.OnSelectClicked += account =>
                {
                    Close();
                    promise.Resolve(account);
                };
            });
            Open();
            return promise;
        }
    }
}
