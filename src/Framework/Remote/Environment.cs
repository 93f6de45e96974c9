/*
 * Names the remote environments and maps short codes such as "stg" or "prd" to them.
 */
using System.Collections.Generic;


namespace Pelsara.Framework.Remote
{
   public class Environment
   {
      public enum name
      {
         Local,
         Development,
         DevelopmentFlux,
         Staging,
         Staging2,
         StagingExternal,
         Production
      }

      static Dictionary<string, name> environmentMap =
         new Dictionary<string, name>
         {
            {"local", name.Local},
            {"dev", name.Development},
            {"flux", name.DevelopmentFlux},
            {"stg", name.Staging},
            {"stg2", name.Staging2},
            {"ext", name.StagingExternal},
            {"prd", name.Production},
         };

      /// <summary>
      /// Returns the mapped environment for an exact, case-sensitive code; any other code, e.g.
      /// "STG" or "qa", falls back to Development. A null code makes ContainsKey throw.
      /// </summary>
      public static name GetType(string env)
      {
         if (environmentMap.ContainsKey(env))
         {
            return environmentMap[env];
         }

         return environmentMap["dev"];
      }
   }
}
