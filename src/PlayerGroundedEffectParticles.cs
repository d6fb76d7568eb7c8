/*
 * Holds up to eight on/off switches for particle effects as the bits of one byte. Update starts or
 * stops the matching ParticleSystem entries, and only when the byte has changed since the last
 * sync. Callers either set one slot through SetEffectEnabled, which keeps one bool per slot and
 * rebuilds the byte from them, or write the whole byte through ParticlesEnabledByte.
 */
using UnityEngine;

public class PlayerGroundedEffectParticles : MonoBehaviour
{
    [Header("Refernces")]
    [SerializeField]
    private ParticleSystem[] particleSystems;
    

    private byte particlesEnabledByte = 0x00;
    /// <summary>
    /// Starts different from particlesEnabledByte, so the first Update always syncs every system.
    /// </summary>
    private byte oldByte = 0xFF;
    private bool isBeingSetByPlayer = false;
    private bool[] setValues = new bool[8];

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(oldByte != particlesEnabledByte)
        {
            oldByte = particlesEnabledByte;
            for(int i = 0; i < particleSystems.Length; i++)
            {
                // Bit i drives particleSystems[i]; e.g. 0x05 turns on systems 0 and 2 and turns
                // off the rest.
                bool particleOn = ((oldByte >> i) & 0x01) != 0;
                // Play or Stop is called only when the current state differs.
                if(particleSystems[i].isPlaying != particleOn)
                {
                    if(particleOn)
                    {
                        particleSystems[i].Play();
                    }
                    else
                    {
                        particleSystems[i].Stop();
                    }
                }
            }
        }
    }

    public byte ParticlesEnabledByte
    {
        get{ return particlesEnabledByte; }
        set{ particlesEnabledByte = value; }
    }   

    public void SetEffectEnabled(int index, bool enabled)
    {
        isBeingSetByPlayer = true;
        // Index must be 0 to 7 to fit setValues.
        setValues[index] = enabled;
         // The byte is rebuilt from all eight bools, so a value written through
         // ParticlesEnabledByte is overwritten on the next call here.
         particlesEnabledByte = (byte)(
                        ((setValues[0] ? (ushort)0x01 : (ushort)0x00)) | 
                        ((setValues[1] ? (ushort)0x01 : (ushort)0x00) << 1) | 
                        ((setValues[2] ? (ushort)0x01 : (ushort)0x00) << 2) | 
                        ((setValues[3] ? (ushort)0x01 : (ushort)0x00) << 3) | 
                        ((setValues[4] ? (ushort)0x01 : (ushort)0x00) << 4) | 
                        ((setValues[5] ? (ushort)0x01 : (ushort)0x00) << 5) | 
                        ((setValues[6] ? (ushort)0x01 : (ushort)0x00) << 6) | 
                        ((setValues[7] ? (ushort)0x01 : (ushort)0x00) << 7)
                    );
    }
}
