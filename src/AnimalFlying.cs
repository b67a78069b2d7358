/*
 * Takes over a flying animal for a timed flight. On enable it switches off the NavMeshAgent,
 * AnimalAnimator and NPCFlyAnimalController, climbs, then circles the child waypoints of the
 * nearest object tagged Path. After 40 to 80 s, StopFly retargets the controller's SpawnPoint.
 * Within 10 units of it, FinalyStop re-enables those components, sets the controller idle and
 * disables this one. Each frame it turns toward targetPosition and moves along its own forward
 * axis, so it curves onto points instead of moving straight at them.
 */
using UnityEngine;

public class AnimalFlying : MonoBehaviour {

    public float Speed = 50f;
    public float RotationSpeed = 1f;

    private Transform tform;
    private Animator anim;
    private Transform[] path;
    private Vector3 currentPosition;
    private Vector3 targetPosition;
    private bool landing = false;
    private bool flying = false;
    private bool start = false;
    /// <summary>
    /// Waypoint index starting and wrapping at 1, because index 0 of the array from
    /// GetComponentsInChildren is the Path object's own transform.
    /// </summary>
    private int p = 1;
    private float flyingTime = 0;

    void OnEnable() {
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        GetComponent<AnimalAnimator>().enabled = false;
        GetComponent<NPCFlyAnimalController>().enabled = false;

        tform = transform;
        path = GetPath();
        anim = GetComponent<Animator>();
        currentPosition = tform.position;
        targetPosition = tform.position + Vector3.up * 20;
        anim.SetBool("Fly", true);
        flying = true;
        start = true;
        p = 1;
        flyingTime = 0;
        Invoke("StopFly", Random.Range(40f, 80f));   
    }

    private void StopFly() {
        p = 1; 
        currentPosition = tform.position;
        targetPosition = GetComponent<NPCFlyAnimalController>().SpawnPoint;
        landing = true;
    }

    private void FinalyStop() {
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        GetComponent<AnimalAnimator>().enabled = true;
        GetComponent<NPCFlyAnimalController>().enabled = true;
        GetComponent<NPCFlyAnimalController>().SetIdle();
        enabled = false;
    }

    public void FlyingEnd() {
    }

    void Update() {
        currentPosition = tform.position;
        tform.rotation = Quaternion.Lerp(tform.rotation, Quaternion.LookRotation(targetPosition - currentPosition), Time.deltaTime * RotationSpeed);

        if (flying) {
            flyingTime += Time.deltaTime;
            // Moves Speed × deltaTime units along forward, at most one unit per frame because Lerp
            // clamps. Speed 50 at 60 fps gives about 0.83 units.
            tform.position = Vector3.Lerp(currentPosition, currentPosition + tform.forward, Time.deltaTime * Speed);
        }

        // For the first 3 s the target stays 20 units overhead so the bird climbs. After that,
        // start ensures the first waypoint is set only once.
        if (flyingTime < 3) {
            targetPosition = tform.position + Vector3.up * 20;
        } else {
            if(start) {
                targetPosition = path[p].position;
                start = false;
            }
        }

        // Within 10 units it either lands, if StopFly has run, or advances to the next waypoint,
        // wrapping back to 1.
        if (Vector3.Distance(currentPosition, targetPosition) < 10) {
            if (landing) {
                anim.SetBool("Fly", false);
                flying = false;
                FinalyStop();
                landing = false;
            }
            else if(flying) {
                p++;
                if (p >= path.Length)
                    p = 1;
                targetPosition = path[p].position;
            }
        }
    }

    /// <summary>
    /// Picks the Path-tagged object nearest to this bird. At least one must exist in the scene.
    /// </summary>
    private Transform[] GetPath() {
        GameObject[] pathes = GameObject.FindGameObjectsWithTag("Path");
        float distance = float.MaxValue;
        int index = 0;
        for(int i=0; i<pathes.Length; i++) {
            float dist = Vector3.Distance(pathes[i].transform.position, tform.position);
            if (dist < distance) {
                distance = dist;
                index = i;
            }
        }

        return pathes[index].GetComponentsInChildren<Transform>();
    }
}
