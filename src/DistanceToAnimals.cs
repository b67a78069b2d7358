/*
 * Every frame until this object is destroyed, passes its position to each spawned animal's
 * NPCAnimalController so the animal can update its indicators.
 */
using UniRx;
using UnityEngine;

public class DistanceToAnimals : MonoBehaviour
{

    public SpawnAnimalController SpawnAnimals;

    private void Start()
    {
        Observable.EveryUpdate().TakeUntilDestroy(this).Subscribe(_ =>
        {
            UpdateIndicator();
        });
    }

    private void UpdateIndicator()
    {
        for (int i = 0; i < SpawnAnimals.objects.Count; i++)
        {
            // Every spawned object needs an NPCAnimalController, or this lookup returns null and
            // the call throws.
            SpawnAnimals.objects[i].GetComponent<NPCAnimalController>().UpdateDinoIndicators(transform.position);
        }
    }
}
