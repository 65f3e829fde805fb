// Stand-in for iTween (third-party tweening): a move sets its end position at once.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        linear,
        easeInOutSine
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Keys such as time, easetype or oncomplete are ignored, so no completion callback ever fires.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args["islocal"] is bool && (bool)args["islocal"];
        Transform t = target.transform;
        Vector3 p = args["position"] is Vector3 ? (Vector3)args["position"] : (local ? t.localPosition : t.position);
        if (args.ContainsKey("x"))
        {
            p.x = Convert.ToSingle(args["x"]);
        }
        if (args.ContainsKey("y"))
        {
            p.y = Convert.ToSingle(args["y"]);
        }
        if (local)
        {
            t.localPosition = p;
        }
        else
        {
            t.position = p;
        }
    }
}
