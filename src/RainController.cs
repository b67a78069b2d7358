/*
 * Drives a rain particle system that follows the player. Each physics step eases the working
 * intensity toward the Intensity target, sets the emission rate and rain volume from it, and eases
 * the fog range toward FogRange. Starting rain also starts a once-per-second roof check, and a
 * roof or water forces intensity to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainController : MonoBehaviour
{
    private const float IntensityMax = 2000;
    [Range(0, IntensityMax)]
    public float Intensity;
    public Transform Player;
    public AverageFPS AFPS;
    public MySound sndRain;
    private ParticleSystem ps;

    [HideInInspector]
    public float intensity;

    public float FogRange;

    private bool roof;
    private bool rain;

    private float ChechRoofDist = 15.5f;

    // Use this for initialization
    void Start()
    {
        ps = this.transform.GetChild(0).GetComponent<ParticleSystem>();

        FogRange = 1;
        AFPS.RangeFog = 1;
    }

    void FixedUpdate()
    {

        if (roof)
            intensity = 0;
        else
            intensity = Mathf.Lerp(intensity, Intensity, Time.deltaTime / 5);

        if (MyGameManager.fog)
        {
            AFPS.RangeFog = Mathf.Lerp(AFPS.RangeFog, FogRange, Time.deltaTime / 5);
            AFPS.UpdateFog();
        }

        // Keeps the emitter 10 units above and 5 units behind the player, turned to the player's
        // yaw.
        this.transform.position = Player.position + Vector3.up * 10 + Player.forward * -5;
        this.transform.rotation = Quaternion.Euler(0, Player.eulerAngles.y, 0);

        var em = ps.emission;

        if (intensity > 10)
        {
            // Volume scales linearly with intensity, so 1000 out of 2000 gives localVolume 0.5.
            sndRain.localVolume = 1f * (intensity / IntensityMax);
            sndRain.audio.volume = MySound.volume * sndRain.localVolume;
            em.rate = new ParticleSystem.MinMaxCurve(intensity);

            if (rain == false && roof == false)
            {
                sndRain.play(0f);
                rain = true;
                StartCoroutine(RoofCheck());
            }
        }
        else
        {
            // Under a roof this branch does not stop the sound or the coroutine, which keeps
            // polling until the roof clears.
            if (rain && roof == false)
            {
                sndRain.localVolume = 0;
                sndRain.stop();
                rain = false;
                StopAllCoroutines();
            }

            em.rate = new ParticleSystem.MinMaxCurve(0);
        }
    }

    IEnumerator RoofCheck()
    {
        while (true)
        {
            // The ray starts 15.5 units above the player and reaches up another 15.5 units.
            roof = Physics.Raycast(Player.position + Vector3.up * ChechRoofDist, Vector3.up, ChechRoofDist);

            if (roof == false)
                roof = UserControlPerson.instance.m_Character.inWater;

             yield return new WaitForSeconds(1);
        }
    }
}
