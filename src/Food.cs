/*
 * Makes a food item that a pet eats on contact. When a collider tagged "pet" enters, the PetAI on
 * it or a parent is told to eat. The food then plays its particles for the pet's eatingTime and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
    [SerializeField] private SphereCollider foodCollider;
    [SerializeField] private ParticleSystem particles;

    private void Start()
    {
        particles.Stop();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "pet")
        {
            // The pet's collider can sit on a child object, so the search goes through the
            // parents.
            var pet = other.gameObject.GetComponentInParent<PetAI>();
            if (pet)
            {
                pet.EatFood();
                StartCoroutine(DestroyFood(pet.eatingTime));
            }
        }
    }

    private IEnumerator DestroyFood(float seconds)
    {
        particles.Play();
        yield return new WaitForSeconds(seconds);
        particles.Stop();
        Destroy(gameObject);
    }
}
