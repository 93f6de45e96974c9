/*
 * Sends each event from the base class to Unity Analytics as a custom event with the given name
 * and fields. It does not override Initialize, so nothing registers GetCommonProperties here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Data;

namespace Pelsara.Mirage.Analytics
{
  public class UnityAnalyticService : AnalyticsServiceBase
  {
    protected override void AddEvent(string eventType, Dictionary<string, object> fields)
    {
      UnityEngine.Analytics.Analytics.CustomEvent(eventType, fields);
    }
  }
}
