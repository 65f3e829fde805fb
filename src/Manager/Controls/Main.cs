/*
 * Gathers the shared services into static fields that initialize once, top to bottom, on first use
 * of Main; those taken from Instance() calls stay null if that happens outside play mode, because
 * static initializers never rerun.
 */
using UnityEngine;

namespace Framework
{
    public class Main 
    {   
       public static EventManager evtMgr = EventManager.Instacnce();
       public static AssetManager assetMgr = AssetManager.Instance();
       public static Consts consts = Consts.Instance();
       public static Utils utils = Utils.Instance();
       public static ConfigDataMan config = new ConfigDataMan();
       public static PrefabPaths prefabPaths = new PrefabPaths();
       public static PoolManager poolMgr = PoolManager.Instance();
       public static DataSaveLoadFile dataSave = DataSaveLoadFile.Instance();
       public static Model model = new Model();
       public static PopManager popMgr = PopManager.Instance();
       public static DateManager dateMgr = DateManager.Instance();

    }
}
