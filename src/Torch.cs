/*
 * Drives a light's intensity along an animation curve that loops every three seconds, scales it by
 * five, and keeps a sibling object switched on.
 */
using UnityEngine;

public class Torch : MonoBehaviour
{
    Light point;
    GameObject ps;
    const float torchMaxTime = 300;
    float torchMaxDurability;
    float DurabilityInSecond;

    public AnimationCurve ac;
    private float timer;

    void Start()
    {
        torchMaxDurability = ParseObjects.instance.items.GetTemplate("Torch").durability;
        // Durability spent per second so that a full torch lasts 300 seconds; for example, 600
        // gives 2.
        DurabilityInSecond = torchMaxDurability / torchMaxTime;
        point = GetComponent<Light>();
        ps = transform.parent.GetChild(2).gameObject;
    }

    private void FixedUpdate()
    {
        if (!ps.activeSelf)
            ps.SetActive(true);
        timer += Time.fixedDeltaTime;
        if (timer >= 3)
            timer = 0;

        point.intensity = ac.Evaluate(timer) * 5;
       
    }
}
