/*
 * Scene marker for one drop box: it keeps the id given by Set and destroys its own GameObject when
 * a destroy event carries that id.
 */
using UnityEngine;

public class DropboxController : MonoBehaviour {
    public int id;

    private void OnEnable()
    {
        Events.instance.AddListener<EventDropItemDestroy>(DropItemDestroyEventListener);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventDropItemDestroy>(DropItemDestroyEventListener);
    }

    private void DropItemDestroyEventListener(EventDropItemDestroy arg)
    {
        if (arg.id == this.id)
        {
            Destroy(gameObject);
        }
    }

    public void Set(int id)
    {
        this.id = id;
    }
}
