/*
 * Points the pet at any object tagged "food" that enters this trigger.
 */
using UnityEngine;

public class FoodSmeller : MonoBehaviour
{
    public PetAI pet;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "food")
        {
            Debug.Log("Found food");
            pet.foundFood = true;
            pet.food = other.gameObject.transform;
        }
    }
}
