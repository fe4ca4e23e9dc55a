/*
 * When an object tagged Player enters its trigger, it hides every child renderer, plays the pickup
 * clip once and then removes itself.
 */
using UnityEngine;

public class vPickupItem : MonoBehaviour
{
    AudioSource _audioSource;
    public AudioClip _audioClip;
    public GameObject _particle;

    // Use this for initialization
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            var renderers = this.GetComponentsInChildren<Renderer>();
            foreach (var rend in renderers)
            {
                rend.enabled = false;
            }
            _audioSource.PlayOneShot(_audioClip);
            // Destruction waits for the clip length so that the sound playing on this object's
            // AudioSource can finish.
            Destroy(gameObject, _audioClip.length);
        }
    }
}
