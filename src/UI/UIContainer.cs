/*
 * Keeps an ordered list of child UI objects, sets itself as each child's parent, and passes each
 * update, GUI drawing and resize pass on to the children in the order they were added. Adding or
 * removing a child requests a resize. The children are drawn inside a GUI group at the container's
 * screen rectangle, so their positions are relative to it.
 */
using System.Collections.Generic;

namespace UI {
    public class UIContainer : UIObject {
        private List<UIObject> uiObjects = new List<UIObject>();
        
        public UIContainer() { }
        
        /// <summary>
        /// An index outside 0 to count minus one gives null rather than throwing; with three
        /// children, index 3 returns null.
        /// </summary>
        public UIObject this[int index] {
            get {
                if(index >= 0 && index < uiObjects.Count) {
                    return uiObjects[index];
                }
                return null;
            }
        }
        
        public int UIObjectsCount {
            get {
                return uiObjects.Count;
            }
        }
        
        /// <summary>
        /// A container is busy while its parent is, so the buttons of an entry inside a list
        /// being dragged ignore the press too.
        /// </summary>
        public virtual bool Busy {
            get {
                return Parent != null && Parent.Busy;
            }
        }
        
        ~UIContainer() {
            uiObjects.Clear();
            uiObjects = null;
        }

        
        public void AddUIObject(UIObject uiObject) {
            // Null and already-held objects are ignored, so a child is in the list at most once
            // and no resize is requested.
            if(uiObject == null || uiObjects.Contains(uiObject)) {
                return;
            }
            
            uiObject.Parent = this;
            uiObjects.Add(uiObject);
            RequestResize();
        }
        
        public void RemoveUIObject(UIObject uiObject) {
            if(uiObject == null ||  !uiObjects.Contains(uiObject)) {
                return;
            }
            
            uiObject.Parent = null;
            uiObjects.Remove(uiObject);
            RequestResize();
        }
        
        public void RemoveAllUIObjects() {
            // A resize is only requested when there is something to remove, so clearing an empty
            // container requests none.
            if(uiObjects.Count > 0) {
                RequestResize();
            }
            for(int i = 0; i < uiObjects.Count; i++) {
                uiObjects[i].Parent = null;
            }
            uiObjects.Clear();
        }

        public override void Update() {
            base.Update();
            for(int i = 0; i < UIObjectsCount; i++) {
                this[i].Update();
            }
        }
        
        public override void OnDrawGUI() {
            base.OnDrawGUI();
            // BeginGroup offsets and clips the children to screenRect and must be paired with the
            // EndGroup after the loop.
            UnityEngine.GUI.BeginGroup(screenRect);
            for(int i = 0; i < uiObjects.Count; i++) {
                uiObjects[i].OnGUI();
            }
            UnityEngine.GUI.EndGroup();
        }
        
        public override void OnResize() {
            base.OnResize();
            for(int i = 0; i < uiObjects.Count; i++) {
                uiObjects[i].OnResize();
            }
        }
    }
}
