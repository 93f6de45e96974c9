/*
 * Holds build-server settings (build number, database version, bundle version and target
 * environment) in an asset, reached through a lazily loaded static instance.
 */
using UnityEngine;

namespace Pelsara.Framework.BuildAutomation
{
   public class BuildServerConfigScriptableObject : ScriptableObject
   {
      [SerializeField]
      public int buildNumber;

      [SerializeField]
      public int databaseVersion;

      [SerializeField]
      public string bundleVersion;

      [SerializeField]
      public Remote.Environment.name environment = Remote.Environment.name.Development;

      static BuildServerConfigScriptableObject instance;

      public static BuildServerConfigScriptableObject Instance
      {
         // Loads the asset named BuildServerConfig from a Resources folder on first access and
         // caches it; while the load yields null, each later access tries again.
         get { return instance != null ? instance : instance = GetInstance(); }
      }

      static BuildServerConfigScriptableObject GetInstance()
      {
         return Resources.Load<BuildServerConfigScriptableObject>("BuildServerConfig");
      }
   }
}
