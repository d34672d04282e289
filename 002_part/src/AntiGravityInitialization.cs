/*
 * Sizes a beam's tube and zone to the distance reported by the sibling IndustrialPerFrameRaycast,
 * and keeps a teleport marker box where that beam hits layer 4. Start must run first, because it
 * finds the tube, zone and material that the sizing code writes to. Update stretches the beam
 * once, on the first frame with a hit. After that it creates or moves the box, and a hit on any
 * other layer destroys the box and the cloned beam. CreateTeleportedStuff clones tube and zone at
 * another object's pose under PartCloned, sizes them with its own raycast and hands the cloned
 * tube to the parent's TAntiGravity.
 */
using UnityEngine;
[System.Serializable]
[RequireComponent(typeof(IndustrialPerFrameRaycast))]
public class AntiGravityInitialization : MonoBehaviour
    {
    
        private IndustrialPerFrameRaycast raycast;
    
        private GameObject Box;
        private Transform Tube;
        private Transform Zone;
        private Material SharedMaterial;
    
        private Transform PartCloned;
        private Transform PartOriginal;
    
        /// <summary>
        /// Tele* fields refer to the cloned beam; TeleBox is the object passed to
        /// CreateTeleportedStuff.
        /// </summary>
        private GameObject TeleBox;
        private Transform TeleTube;
        private Transform TeleZone;
        private Material TeleSharedMaterial;
    
        /// <summary>
        /// Set on the first frame with a hit, so later distance changes do not resize the original
        /// beam here.
        /// </summary>
        private bool Initialized;
    
        public virtual void Start (){
			
            raycast = GetComponent<IndustrialPerFrameRaycast>();
        
            PartOriginal = transform.Find("PartOriginal");
            PartCloned = transform.Find("PartCloned");
        
            // Tube, Zone and SharedMaterial are assigned only when a PartOriginal child exists.
            if( PartOriginal )
            {
                Tube = PartOriginal.Find("Tube");
                Zone = PartOriginal.Find("Zone");
                SharedMaterial = Tube.renderer.material;
            }
        }
    
        //двигает луч до нужного размера
        public virtual void  InitStartSize (float size){
        
            // Both parts move halfway along the length and take half of it as y scale, and the
            // texture tiles to match: size 6 gives local y 3, y scale 3 and texture scale (1, 3).
            float size2 = size / 2;
            var pos = Tube.localPosition;
            pos.y = size2;
            Tube.localPosition = pos;
        
            float size3 = size / 2;
            var scale = Tube.localScale;
            scale.y = size3;
            Tube.localScale = scale;
        
            float size4 = size / 2;
            var pos2 = Zone.localPosition;
            pos2.y = size4;
            Zone.localPosition = pos2;
        
            float size5 = size / 2;
            var scale2 = Zone.localScale;
            scale2.y = size5;
            Zone.localScale = scale2;
        
            SharedMaterial.mainTextureScale = new Vector2(1, size / 2);
        }
    
        public virtual void  DestroyTeleportedStuff (){
        
            if( TeleTube )
                Destroy(TeleTube.gameObject);
        
            if( TeleZone )
                Destroy(TeleZone.gameObject);
        
            // Clearing the parent's reference stops TAntiGravity.Update from rotating the
            // destroyed clone; a parent transform is required.
            TAntiGravity Script = transform.parent.GetComponent<TAntiGravity>();
        
            if( Script )
                Script.TelepotedTube = null;
        }
    
        //уничтожает телепорты
        public virtual void  DestroyTeleportStuff (){
        
            if( Box )
                DestroyImmediate(Box);
        
            // TeleBox, the object handed to CreateTeleportedStuff, is destroyed along with the
            // marker box.
            if( TeleBox )
                DestroyImmediate(TeleBox);
             
            DestroyTeleportedStuff();
        }
    
        //двигает телепорт
        public virtual void  MoveTeleportBox (Vector3 pnt){
        
            if( Box )
            {
                // The box sits 0.05 units along the beam's up axis from the hit point and copies
                // the beam's rotation.
                Box.transform.position = pnt + transform.up * 0.05f;
                Box.transform.rotation = transform.rotation;
            }
        }
    	
		public virtual void Update () 
		{
			// GetHitInfo returns the last stored hit; a null transform means that ray hit nothing,
			// so nothing changes this frame.
			RaycastHit hitInfo = raycast.GetHitInfo();

			//если есть точка падения
			if( hitInfo.transform )
			{
			
				//первичная коррекция
				if( !Initialized )
				{
					Initialized = true;
					InitStartSize(hitInfo.distance);
				}
			
				//если хит об телепорт - создаём телепорт
				if( hitInfo.transform.gameObject.layer == 4 )
				{
					if( !Box )
					{
						Box = new GameObject( transform.name + "_box" );
						// Layer 2 is Unity's built-in Ignore Raycast layer.
						Box.layer = 2;
						Box.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
						Box.transform.position = hitInfo.point + transform.up * 0.05f;
						Box.transform.rotation = transform.rotation;
					
						Box.AddComponent(typeof(BoxCollider));
					
						var RB=(Rigidbody)Box.AddComponent(typeof(Rigidbody));
						// Kinematic and without gravity, so physics neither pushes nor drops the
						// box.
						RB.isKinematic = true;
						RB.useGravity = false;
					
						ModifiedSystemScript script = (ModifiedSystemScript)Box.AddComponent("ModifiedSystemScript");
						script.Device = gameObject;
					}
						else MoveTeleportBox(hitInfo.point);
				}
				else
				{
					DestroyTeleportStuff();
				}
			
			}
		}
    	
		//создаёт луч воздействия телепорта
		public virtual void  CreateTeleportedStuff ( GameObject teleObj ){
			
			// Removes any earlier clone first, so at most one cloned tube and zone exist.
			DestroyTeleportedStuff();
			
			RaycastHit hitInfo = new RaycastHit();

			TeleBox = teleObj;

			PartCloned.position = TeleBox.transform.position;
			PartCloned.rotation = TeleBox.transform.rotation;

			TeleTube = (Transform)Instantiate(Tube,PartCloned.position,PartCloned.rotation);

			// Parenting after Instantiate keeps the world pose, so the local y values below are
			// measured from PartCloned.
			TeleTube.parent = PartCloned;

			TeleZone = (Transform)Instantiate(Zone,PartCloned.position,PartCloned.rotation);

			TeleZone.parent = PartCloned;

			TeleSharedMaterial = TeleTube.renderer.material;

			// Uses the original beam's layer mask; on a miss the clones keep the size they were
			// copied with.
			if (Physics.Raycast (PartCloned.position, PartCloned.up, out hitInfo, Mathf.Infinity, raycast.Layers))
            
			{
                float size2 = hitInfo.distance / 2;
                Vector3 position = TeleTube.localPosition;
                position.y = size2;
                TeleTube.localPosition = position;

                float size3 = hitInfo.distance / 2;
                Vector3 scale = TeleTube.localScale;
                scale.y = size3;
                TeleTube.localScale = scale;
            
                float size4 = hitInfo.distance / 2;
                Vector3 pos2 = TeleZone.localPosition;
                pos2.y = size4;
                TeleZone.localPosition = pos2;
            
                float size5 = hitInfo.distance / 2;
                Vector3 scale2 = TeleZone.localScale;
                scale2.y = size5;
                TeleZone.localScale = scale2;
            
                TeleSharedMaterial.mainTextureScale = new Vector2(1,hitInfo.distance / 2);
			}
        
			TAntiGravity Script = transform.parent.GetComponent<TAntiGravity>();

			if( Script )
				Script.TelepotedTube = TeleTube.gameObject;
			
		}
	public virtual void Main (){}
}
