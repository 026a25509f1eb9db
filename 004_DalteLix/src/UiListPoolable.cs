/*
 * Keeps UI children under a transform matching a list of string identifiers. The first T found
 * under the transform, inactive ones included, is the template. It is disabled and cloned for each
 * new identifier, and clones whose identifier is gone are destroyed. CheckQuantity is the only
 * sync step; clear calls it with an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UiListPoolable<T> where T : Component {
    
    public int Count => items.Count;

    private T poolObject;
    private Transform carryTransform;

    private List<ItemWrapper> items;

    public class ItemWrapper {
        public string identifier;
        public T item;
    }

    public UiListPoolable (Transform listTransform) {
        carryTransform = listTransform;
        T[] objs = carryTransform.GetComponentsInChildren<T>(true);
        // Throws if no T exists under the transform.
        poolObject = objs[0];
        poolObject.gameObject.SetActive(false);

        items = new List<ItemWrapper>();
    }


    public void clear () {
        CheckQuantity(new string[] {});
    }

    private ItemWrapper Copy (string id) {
        T item = GameObject.Instantiate<T>(poolObject,carryTransform);
        item.gameObject.SetActive(true);

        return new() {
            identifier = id,
            item = item
        };
    }

    public ItemWrapper Get (string id) {
        // Throws when no item has this identifier.
        return items.First(x => x.identifier == id);
    }

    /// <summary>
    /// Runs a removal pass, then an add pass. Example: items a, b and identifiers b, c: a is
    /// destroyed, b stays where it was, and c is appended. A repeated identifier creates only one
    /// item.
    /// </summary>
    public void CheckQuantity (string[] identifiers) {
        for ( int i = 0 ; i < items.Count ; i++ ) {        
            if ( !identifiers.Any(x => x == items[i].identifier) ) {
                destroyItem( items[i].item.gameObject );
                items.RemoveAt(i);
                // Steps back so the entry shifted into this index is checked too.
                i--;
            }
        }

        for ( int i = 0 ; i < identifiers.Length ; i++ ) {
            if ( !items.Any(x => x.identifier == identifiers[i]) ) {
                ItemWrapper copy = Copy( identifiers[i] );
                items.Add( copy );
            }
        }
    }

    private void destroyItem (GameObject itemGo) {
        if ( itemGo == null ) { return; }
        if ( itemGo == poolObject.gameObject ) { return; }

        // In the editor outside play mode the object is kept but still dropped from the list.
        if ( !Application.isEditor || Application.isPlaying ) {
            GameObject.Destroy(itemGo);
        }
    }
}
