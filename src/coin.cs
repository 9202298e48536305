using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin that flies to its destination, where it is counted, rings the stack sound and goes.
/// </summary>
public class coin : MonoBehaviour
{
    public Transform particleParent;
    public GameController controller;

    public void setDestination(Vector3 destination)
    {
        transform.DOMove(destination, 1f).SetEase(Ease.InQuad).OnComplete(Arrive);
    }

    void Arrive()
    {
        particleParent.GetComponent<coinSpawner>().playStackSound();
        controller.app.model.coinsCollected++;
        controller.app.view.UpdateCoins((int)controller.app.model.coinsCollected);
        Destroy(gameObject);
    }
}
