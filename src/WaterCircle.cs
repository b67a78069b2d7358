/*
 * Each physics step, moves this particle effect to the player's x and z at a fixed height of 35
 * and starts the particles if they are not playing.
 */
using UnityEngine;

public class WaterCircle : MonoBehaviour
{
    public Transform player;
    public Transform water;

    private Transform tr;
    private ParticleSystem ps;
    private Vector3 pos;

    void Start()
    {
        // The player reference is replaced at Start by the object tagged Player, and a missing tag
        // makes this lookup fail.
        player = UnityEngine.GameObject.FindGameObjectWithTag("Player").transform;
        tr = transform;
        ps = GetComponent<ParticleSystem>();
    }

    void FixedUpdate()
    {
        pos = player.position;
        tr.position = new Vector3(player.position.x, 35f, player.position.z);

        if ((tr.position.y <= 39f) && !ps.isPlaying)
        {
            ps.Play();

        }
        else if ((tr.position.y > 39f) && ps.isPlaying)
        {
            ps.Stop();
        }
    }


}
