/*
 * Pooled projectile. It is launched from a transform along the camera's facing and moved in
 * FixedUpdate. It sphere-casts ahead each step and attacks the first non-player hit through
 * MyPlayer, or returns itself to the pool after five seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    const float LIVE_TIME = 5.0f;
    public float speed = 10;
    public float power;
    public string itemName = string.Empty;

    private float timer;
    public bool isMove;


    void OnEnable() {
        timer = 0;
    }

    void Disable() {
        PullObjects.Return(gameObject, false);
        isMove = false;
        gameObject.SetActive(false);
    }

    public void StartMove(Transform p, string itemName) {
        isMove = true;
        this.itemName = itemName;
       
        power = MyPlayer.instance.GetShootingWeaponStat(StatEnum.ATTACK);
        transform.position = p.position;
        transform.rotation = Camera.main.transform.rotation;
        gameObject.SetActive(true);
    }

    void FixedUpdate() {
        OnUpdate(Time.fixedDeltaTime);
    }

    void OnUpdate(float dt) {
        if(!isMove)
            return;
        
        timer += dt;
        if(timer >= LIVE_TIME) {
            Disable();
        }
        transform.Translate(transform.forward * dt * speed ,Space.World);
        RaycastHit hit;
        // Casts twice the step length ahead: at speed 10 with a 0.02 s step it moves 0.2 units and
        // probes 0.4. Triggers are ignored and all layers are tested.
        if(Physics.SphereCast(new Ray(transform.position, transform.forward), 0.1f, out hit, dt * speed *2f, -1,
            QueryTriggerInteraction.Ignore)) {
            // A hit on the player leaves the bullet flying rather than consuming it.
            if(hit.transform.CompareTag("Player"))
                return;
            
            Debug.Log("popali: "+hit.transform.name);
            MyPlayer.instance.Attack(hit.transform, (int)power, itemName, string.Empty);
            Disable();
        }
    }
    
}
