using UnityEngine;
using System.Collections.Generic;

///  @class ActorSet
///  The actors a set has spawned on the board panel, despawned one by one or all at once.
///
public class ActorSet<T> : GameCollection where T : Actor
{
    protected List<T> mInstances = new List<T>();

    protected T SpawnInstanceOf(T prefab, Vector3 pos)
    {
        GameObject go = LbUtil.AddChild(MonoSingleton<UIController>.Instance.BoardPanel.gameObject, prefab.gameObject);
        T actor = go.GetComponent<T>();
        actor.transform.position = pos;
        mInstances.Add(actor);
        actor.OnSpawned();
        return (actor);
    }

    public void DespawnInstance(T actor)
    {
        if (!mInstances.Remove(actor))
        {
            return;
        }

        actor.OnDespawned();
        actor.gameObject.SetActive(false);
        Object.Destroy(actor.gameObject);
    }

    public void DespawnAll()
    {
        for (int ii=mInstances.Count-1; ii>=0; --ii)
        {
            DespawnInstance(mInstances[ii]);
        }
    }
}
