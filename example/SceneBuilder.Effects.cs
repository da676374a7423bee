/*
 * Creates the audio and effect managers that the rest of the scene calls into. AudioManager gets a
 * game source on itself and a UI source on a child. FXManager gets the camera plus prefabs, all
 * made by MakePrefab, and the sound, missile and dust components are added to these prefabs before
 * they are stored.
 */
using System.Reflection;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The audio manager with a blank clip in each named field, and the effects manager with its
    /// prefabs: particle effects (explosions carry the sound component FXManager toggles), the
    /// missile, the falling-building dust, rubble, fountain, coin and pumpkin.
    /// </summary>
    static void BuildEffects(Camera camera)
    {
        AudioManager audio = Make<AudioManager>("AudioManager");
        audio.gameSource = audio.gameObject.AddComponent<AudioSource>();
        audio.uiSource = Make<AudioSource>("UI Audio", audio.transform);
        // GetFields with no flags lists public fields. Every public AudioClip field is filled with
        // a clip named after that field, and other fields are left as they are.
        foreach (FieldInfo field in typeof(AudioManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(audio, new AudioClip(field.Name));
        }

        FXManager fx = Make<FXManager>("FXManager");
        fx.gameCamera = camera;
        fx.carExplosionPrefab = Effect("Car Explosion");
        fx.carExplosionPrefab.AddComponent<AudioClipOnAwake>().clip = new AudioClip("carExplosion");
        fx.attackParticlesPrefab = Effect("Attack Particles");
        fx.attackParticlesPrefab.AddComponent<RandomAudioClipOnAwake>().clips = new AudioClip[] { new AudioClip("smash1"), new AudioClip("smash2") };
        fx.missileExplosionPrefab = Effect("Missile Explosion");
        fx.missileExplosionPrefab.AddComponent<AudioClipOnAwake>().clip = new AudioClip("missileExplosion");
        fx.bigExplosionPrefab = Effect("Big Explosion");
        fx.bigExplosionPrefab.AddComponent<AudioClipOnAwake>().clip = new AudioClip("bigExplosion");

        fx.missilePrefab = Effect("Missile");
        fx.missilePrefab.AddComponent<Missile>().speed = 40;

        FallingBuildingParticle falling = MakePrefab<FallingBuildingParticle>("Falling Building");
        falling.particle1 = Make<ParticleSystem>("Dust 1", falling.transform);
        falling.particle2 = Make<ParticleSystem>("Dust 2", falling.transform);
        fx.fallingBuildingPrefab = falling.gameObject;

        fx.rubblePrefab = new GameObject[] { MakePrefab("Rubble 1"), MakePrefab("Rubble 2"), MakePrefab("Rubble 3") };
        fx.fountainPrefab = Effect("Fountain");
        // Looping keeps the fountain's ParticleSystem playing past its one-second duration instead
        // of stopping.
        fx.fountainPrefab.GetComponent<ParticleSystem>().loop = true;
        fx.moneyPrefab = MakePrefab<Coin>("Coin").gameObject;
        fx.pumpkinPrefab = MakePrefab<Pumpkin>("Pumpkin").gameObject;
    }

    /// <summary>
    /// A prefab whose root has a ParticleSystem, returned as its GameObject so callers can add
    /// components to it.
    /// </summary>
    static GameObject Effect(string name)
    {
        return MakePrefab<ParticleSystem>(name).gameObject;
    }
}
