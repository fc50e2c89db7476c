/*
 * Receives OnCenter with the index of the item to center on.
 */
using UnityEngine;

public interface IScrollRect
{
    void OnCenter(int index);
}
