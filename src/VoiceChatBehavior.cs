/*
 * Push-to-talk voice chat over Steam and the game's networking. While the local player holds the
 * voice key, compressed voice is read from Steam and sent to the server by command. The server
 * relays it to every client by RPC. Clients other than the speaker decompress it, turn the 16-bit
 * samples into a mono AudioClip, and queue it. Update plays queued clips one after another, and
 * only once the current burst has been buffering long enough. The chat icon is shown while
 * recording or playing and hidden after a short quiet time.
 */
using UnityEngine;
using UnityEngine.Networking;

using System;
using System.Collections.Generic;
using Steamworks;

[NetworkSettings(channel = 1, sendInterval = 0.05f)]
public partial class VoiceChatBehavior : NetworkBehaviour {

    [Header("How long the chat icon stays up without new data coming in")]
    public int chatIconTimeMillis = 100;
    [Header("How long we buffer incoming data before playing any")]
    public int bufferTimeMillis = 500;
    [Header("How long between voice clips until we say it's a new recording")]
    public int newChatTimeMillis = 2000;

    [Header("For Debugging")]
    public bool recording;
    public AudioSource myAudioSource;
    public bool muted;
    public bool muteSelf;
    public GameObject chatIcon;

    DateTime lastRecordingReceived;

    PlayerNetworkingChannel4 channelFourNetworking;
    Queue<AudioClip> soundToPlay = new Queue<AudioClip>();

    bool readyToSendData;
    DateTime lastReceivedData;
    DateTime lastRecordingStart;
    DateTime lastSoundPlayed;

    /// <summary>
    /// Caches the channel-4 networking component and picks the voice output source before any voice
    /// can arrive.
    /// </summary>
    void Awake()
    {
        channelFourNetworking = GetComponent<PlayerNetworkingChannel4>();
        AudioSource[] allComponents = GetComponents<AudioSource>();
        // Takes the first AudioSource with no clip assigned, so sources that already carry a sound
        // are left alone. If none is free, the value set in the inspector stays.
        foreach (AudioSource component in allComponents)
        {
            if (component.clip == null)
            {
                myAudioSource = component;
                break;
            }
        }

        if (chatIcon != null)
        {
            chatIcon.SetActive(false);
        }
        lastRecordingReceived = DateTime.Now;
        lastReceivedData = DateTime.Now;
        lastRecordingStart = DateTime.Now;
        lastSoundPlayed = DateTime.Now;
        // The mute-all-voice option blocks both hearing others and recording yourself.
        if (OptionsData.muteAllVoice == true)
        {
            muted = true;
            muteSelf = true;
        }
    }

    void Update()
    {
        // Recording needs all four conditions: the key is held, self-mute is off, this is the
        // local player's object, and the text chat is not open. The first qualifying frame starts
        // Steam recording, and each later frame collects and sends what was captured.
        if (hardInput.GetKey("VoiceChat") == true && muteSelf == false && gameObject == NetworkManagerBehavior.myLocalPlayer && ChatBoxSwitch.isChatting == false)
        {
            if (recording == false)
            {
                StartRecordVoice();
            }
            else
            {
                RecordVoice();
            }
        }
        else if (recording == true)
        {
            StopRecordVoice();
        }

        PlaySoundsIfNecessary();
    }

    public void PlaySoundsIfNecessary()
    {
        // Plays one clip at a time and only when the source is idle. It waits until
        // bufferTimeMillis has passed since the current burst began. With the default 500, the
        // first clip of a new burst waits half a second so later chunks can queue behind it.
        if (myAudioSource.isPlaying == false && soundToPlay.Count > 0 && (DateTime.Now-lastRecordingStart).Ticks >= bufferTimeMillis * TimeSpan.TicksPerMillisecond)
        {
            AudioClip clip = soundToPlay.Dequeue();
            myAudioSource.clip = clip;
            myAudioSource.Play();
            if (chatIcon != null) {
                chatIcon.SetActive (true);
            }
            lastSoundPlayed = DateTime.Now;
        }
        else if (chatIcon != null && recording == false)
        {
            // Hides the icon once more than chatIconTimeMillis has passed since a clip was last
            // started, but never while this player is recording.
            if ((DateTime.Now - lastSoundPlayed).Ticks > chatIconTimeMillis * TimeSpan.TicksPerMillisecond)
            {
                chatIcon.SetActive(false);
            }
        }
    }

    public void DecompressVoiceData(byte[] data)
    {
        // Starts with a 20 * 1024 = 20480 byte output buffer. The overload below grows it as
        // needed.
        DecompressVoiceData(data, 20 * 1024);
    }

    private void DecompressVoiceData(byte[] data, uint bufferSize)
    {
        // The receive time is stamped even when muted. Muted players drop the data before any
        // decoding.
        if (SteamManager.Initialized)
        {

			lastRecordingReceived = DateTime.Now;

			if (muted == false)
            {
                byte[] destBuffer = new byte[bufferSize];
                uint nBytesWritten;
                uint sampleRate = SteamUser.GetVoiceOptimalSampleRate();

                switch (SteamUser.DecompressVoice(data, (uint)data.Length, destBuffer, bufferSize, out nBytesWritten, sampleRate))
                {
                    // Retries with double the buffer (20480, then 40960, and so on) until Steam
                    // reports the decoded voice fits. Other errors are dropped silently.
                    case EVoiceResult.k_EVoiceResultBufferTooSmall:
                        DecompressVoiceData(data, bufferSize * 2);
                        break;
                    case EVoiceResult.k_EVoiceResultOK:
                        float[] samples = ConvertPCMToFloats(destBuffer, nBytesWritten);
                        if (samples.Length > 0)
                        {
                            // A gap of more than newChatTimeMillis since the last chunk starts a
                            // new burst, which restarts the playback buffering delay.
                            if (IsNewClip())
                            {
                                lastRecordingStart = DateTime.Now;
                            }
                            lastReceivedData = DateTime.Now;
                            // One channel, at the same sample rate that was passed to
                            // DecompressVoice, so the clip plays back at the decoded pitch.
                            AudioClip clip = AudioClip.Create("Voice", samples.Length, 1, (int)sampleRate, false);
                            clip.SetData(samples, 0);
                            soundToPlay.Enqueue(clip);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        else
        {
            Debug.LogError("SteamManager.initialized was false when running VoiceChatBehavior.DecompressVoiceData()");
        }
    }


    private bool IsNewClip()
    {
        if ((DateTime.Now - lastReceivedData).Ticks > newChatTimeMillis * TimeSpan.TicksPerMillisecond)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the bytes as 16-bit signed samples and scales them by 32768 into floats. 640 bytes
    /// give 320 samples; -32768 becomes -1.0 and 32767 just under 1.0. Any odd trailing byte is
    /// ignored.
    /// </summary>
    static float[] ConvertPCMToFloats(byte[] data, uint bytes)
    {
        float max = System.Int16.MaxValue + 1.0f;
        float[] samples = new float[bytes / sizeof(short)];
        for (int i = 0; i < bytes / sizeof(short); i++)
        {
            short sampleShort = System.BitConverter.ToInt16(data, i * sizeof(short));
            samples[i] = (sampleShort / max);
        }
        return samples;
    }

    private void StartRecordVoice()
    {
        lastRecordingReceived = DateTime.Now;
        recording = true;
        if (chatIcon != null)
        {
            chatIcon.SetActive(true);
        }
        SteamUser.StartVoiceRecording();
    }

    private void RecordVoice()
    {
        lastRecordingReceived = DateTime.Now;
        uint writeLocation = 0;

        // Steam first reports how many compressed bytes are waiting. The buffer is sized to
        // exactly that before fetching, and the whole buffer is sent.
        switch (SteamUser.GetAvailableVoice(out writeLocation))
        {
            //We have writeLocation bytes
            case EVoiceResult.k_EVoiceResultOK:
                byte[] destBuffer = new byte[writeLocation];

                uint bytesWritten;
                EVoiceResult result = SteamUser.GetVoice(true, destBuffer, writeLocation, out bytesWritten);
                if (result == EVoiceResult.k_EVoiceResultOK)
                {
                    CmdSendVoice(destBuffer);
                }
               
                break;
            case EVoiceResult.k_EVoiceResultBufferTooSmall:
                Debug.LogWarning("WARNING: Recording voice data buffer was too small");
                break;
            case EVoiceResult.k_EVoiceResultDataCorrupted:
                Debug.LogWarning("WARNING: Recording voice data has been corrupted!");
                break;
            case EVoiceResult.k_EVoiceResultNoData:
                break;
            case EVoiceResult.k_EVoiceResultNotInitialized:
                Debug.LogWarning("WARNING: Trying to record voice without being initialized");
                break;
            case EVoiceResult.k_EVoiceResultNotRecording:
                Debug.LogWarning("WARNING: Trying to access recording without actually recording");
                break;
            case EVoiceResult.k_EVoiceResultReceiverDidNotAnswer:
                Debug.LogWarning("WARNING: Got no reply from the voice result receiver");
                break;
            case EVoiceResult.k_EVoiceResultReceiverOutOfDate:
                Debug.LogWarning("WARNING: Voice result receiver is out of date");
                break;
            case EVoiceResult.k_EVoiceResultRestricted:
                Debug.LogWarning("WARNING: Voice result is restricted");
                break;
            case EVoiceResult.k_EVoiceResultUnsupportedCodec:
                Debug.Log("Voice result uses unsupported codec");
                break;
        }
    }

    private void StopRecordVoice()
    {
        recording = false;
        if (chatIcon != null)
        {
            chatIcon.SetActive(false);
        }
        SteamUser.StopVoiceRecording();

    }

    /// <summary>
    /// Runs on the server for the sending player's object and passes the data on to every client.
    /// </summary>
    [Command]
    public void CmdSendVoice(byte[] data)
    {
        RpcReceiveVoice(data);
    }

    [ClientRpc]
    public void RpcReceiveVoice(byte[] data)
    {
        // The speaker's own client skips its own voice, so nobody hears themselves back.
        if (isLocalPlayer == false)
        {
            DecompressVoiceData(data);
        }
    }

}
