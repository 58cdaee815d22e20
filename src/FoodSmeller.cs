using UnityEngine;

public class FoodSmeller : MonoBehaviour
{
    public PetAI pet;

    private void OnTriggerEnter(Collider collision)
    {
        // Any food-tagged trigger hit becomes the pet's target; the latest one wins.
        if (collision.gameObject.tag == "food")
        {
            Debug.Log("Found food");
            pet.foundFood = true;
            pet.food = collision.gameObject.transform;
        }
    }
}
