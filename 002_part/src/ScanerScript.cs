/*
 * Builds a collision mesh in the parent's local space by raycasting a staggered grid of points in
 * four sections, assigns it to a MeshCollider, and registers a second, filtered mesh with a
 * PortalColisionController. Start allocates the shared arrays and starts Init, which runs
 * ProcessedSection for sections 0 to 3 and then ClearTriangles once. Each section fills only its
 * own slice of the vertex and index arrays. Vector3.zero marks a vertex with no usable point, and
 * ClearTriangles drops every triangle that touches one. The output mesh keeps only hits on the
 * upper side of ScanerPlane.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class ScanerScript : MonoBehaviour {
	/// <summary>
	/// Collider index list; ClearTriangles replaces it with a shorter, compacted array.
	/// </summary>
	private int[] triangles;
	private int[] trianglesOut;
	private Vector3[] vertices;
	/// <summary>
	/// Same layout as vertices but holding only hits above ScanerPlane; entries never written,
	/// including every fixed vertex, stay zero.
	/// </summary>
	private Vector3[] verticesOut;
	/// <summary>
	/// 16 grid cells of four triangles give 192 indices, plus 12 for the four lip triangles: 204
	/// per section.
	/// </summary>
	private int triangleShift=204;		//Значение сдвига для массива трэугольников
	/// <summary>
	/// Per section: offsets 0 to 4 form a fixed edge row, 5 to 40 hold the 36 scanned points, and
	/// 41 to 44 are four fixed lip vertices.
	/// </summary>
	private int virticeShift=45;			//Значение сдвига для массива вершин
	private PortalColisionController PCScript;
	/// <summary>
	/// Faces transform.up through a point 0.8 below the scanner's start position.
	/// </summary>
	private Plane ScanerPlane;

	/// <summary>
	/// Expects sct from 0 to 3; all four sections must be filled before ClearTriangles shrinks the
	/// index array.
	/// </summary>
	public void ProcessedSection(int sct){
		//Scaner
		int i;
		int j;
		int lines;
		float step;
		// x0 sets the spacing between rows; side sections 2 and 3 divide it by 1.5, giving about
		// 0.167.
		float x0=0.25f;
		float dY=0.75f;
		Vector3 coord=new Vector3();

		//Устанавливаем местоположение и ориентацию сканнера
		if(sct==0){
			coord = new Vector3(-1.5f, 0, -1.3f);
			// Tilting 45 degrees on X with a yaw for each section sets transform.forward, which is
			// the ray direction.
			this.transform.localEulerAngles=new Vector3(45,180,0);
		}
		if(sct==1){
			coord = new Vector3(-1.5f, 0, 1.3f);
			this.transform.localEulerAngles=new Vector3(45,0,0);
		}
		if(sct==2){
			coord = new Vector3(0.95f, 0, 1.5f);
			this.transform.localEulerAngles=new Vector3(45,90,0);
			x0/=1.5f;
		}	
		if(sct==3){
			coord = new Vector3(-0.95f, 0, 1.5f);
			this.transform.localEulerAngles=new Vector3(45,-90,0);
			x0/=1.5f;
		}


		int VirticeShiftLeft=0;
		int VirticeShiftRight=0;
		// Absolute indices of this section's lip vertices at offsets 41, 43, 42 and 44; for
		// example, sct 1 gives 86, 88, 87 and 89.
		int VirticeShiftLeftUp=(sct+1)*virticeShift-4;
		int VirticeShiftRightUp=(sct+1)*virticeShift-2;
		int VirticeShiftLeftDown=(sct+1)*virticeShift-3;
		int VirticeShiftRightDown=(sct+1)*virticeShift-1;
		int a=0;
		int b=0;
		int c=0;

		// Each cell is a diamond of four triangles: V and V+1 on a 5-point row, V+9 and V+10 on
		// the next one, and V+5 the staggered middle point between them. For example, sct 1 and i
		// 6 give V = 45+9+2 = 56.
		for(i=0;i<16;i++){
			//Индекс вершины вокруг которой строится текущий квадрат

			int VShift=sct*virticeShift+9*(i/4)+i%4;
			a=0;
			b=0;
			c=0;

			// V and V+4 of cell 0 are the two ends of the fixed edge row, which the lip triangles
			// use after the loop.
			if(i==0){	//Если тоько что был пройден квадрат с индексом 0
				VirticeShiftLeft=VShift;
				VirticeShiftRight=VShift+4;
			}

			// Sections 1 and 2 list the same triangles with the reverse winding of sections 0 and
			// 3.
			if(sct==0){
				a=VShift;
				b=VShift+5;
				c=VShift+9;
			}
			if(sct==1){
				a=VShift;
				b=VShift+9;
				c=VShift+5;
			}
			if(sct==2){
				a=VShift;
				b=VShift+5;
				c=VShift+1;
			}
			if(sct==3){
				a=VShift;
				b=VShift+1;
				c=VShift+5;
			}
			// Cell i writes indices i*12 to i*12+11 of its section's block; cell 15 ends at 191,
			// which leaves 192 to 203 for the lip.
			triangles[sct*triangleShift+i*12+0]=a;
			triangles[sct*triangleShift+i*12+1]=b;
			triangles[sct*triangleShift+i*12+2]=c;

			if(sct==0){
				a=VShift;
				b=VShift+1;
				c=VShift+5;
			}
			if(sct==1){
				a=VShift;
				b=VShift+5;
				c=VShift+1;
			}
			if(sct==2){
				a=VShift;
				b=VShift+9;
				c=VShift+5;
			}
			if(sct==3){
				a=VShift;
				b=VShift+5;
				c=VShift+9;
			}
			triangles[sct*triangleShift+i*12+3]=a;
			triangles[sct*triangleShift+i*12+4]=b;
			triangles[sct*triangleShift+i*12+5]=c;

			if(sct==0){
				a=VShift+1;
				b=VShift+10;
				c=VShift+5;
			}
			if(sct==1){
				a=VShift+1;
				b=VShift+5;
				c=VShift+10;
			}
			if(sct==2){
				a=VShift+5;
				b=VShift+9;
				c=VShift+10;
			}
			if(sct==3){
				a=VShift+5;
				b=VShift+10;
				c=VShift+9;
			}
			triangles[sct*triangleShift+i*12+6]=a;
			triangles[sct*triangleShift+i*12+7]=b;
			triangles[sct*triangleShift+i*12+8]=c;

			if(sct==0){
				a=VShift+9;
				b=VShift+5;
				c=VShift+10;
			}
			if(sct==1){
				a=VShift+9;
				b=VShift+10;
				c=VShift+5;
			}
			if(sct==2){
				a=VShift+5;
				b=VShift+10;
				c=VShift+1;
			}
			if(sct==3){
				a=VShift+5;
				b=VShift+1;
				c=VShift+10;
			}
			triangles[sct*triangleShift+i*12+9]=a;
			triangles[sct*triangleShift+i*12+10]=b;
			triangles[sct*triangleShift+i*12+11]=c;

		}

		// The last 12 indices hold two triangles that join the edge row's ends (offsets 0 and 4)
		// to offsets 43 and 44, and two that span offsets 41 to 44.
		if(sct==1){
			a=VirticeShiftLeft;
			b=VirticeShiftRight;
			c=VirticeShiftRightUp;
		}
		if(sct==0){
			a=VirticeShiftLeft;
			b=VirticeShiftRightUp;
			c=VirticeShiftRight;
		}
		if(sct==3){
			a=VirticeShiftLeft;
			b=VirticeShiftRightUp;
			c=VirticeShiftRight;
		}
		if(sct==2){
			a=VirticeShiftLeft;
			b=VirticeShiftRight;
			c=VirticeShiftRightUp;
		}

		triangles[(sct+1)*triangleShift-12]=a;
		triangles[(sct+1)*triangleShift-11]=b;
		triangles[(sct+1)*triangleShift-10]=c;
	

		if(sct==1){
			a=VirticeShiftRightUp;
			b=VirticeShiftRight;
			c=VirticeShiftRightDown;
		}
		if(sct==0){
			a=VirticeShiftRightUp;
			b=VirticeShiftRightDown;
			c=VirticeShiftRight;
		}
		if(sct==3){
			a=VirticeShiftRightUp;
			b=VirticeShiftRightDown;
			c=VirticeShiftRight;
		}
		if(sct==2){
			a=VirticeShiftRightUp;
			b=VirticeShiftRight;
			c=VirticeShiftRightDown;
		}
		triangles[(sct+1)*triangleShift-9]=a;
		triangles[(sct+1)*triangleShift-8]=b;
		triangles[(sct+1)*triangleShift-7]=c;
		
		if(sct==1){
			a=VirticeShiftLeftUp;
			b=VirticeShiftRightUp;
			c=VirticeShiftLeftDown;
		}
		if(sct==0){
			a=VirticeShiftLeftUp;
			b=VirticeShiftLeftDown;
			c=VirticeShiftRightUp;
		}
		if(sct==3){
			a=VirticeShiftLeftUp;
			b=VirticeShiftLeftDown;
			c=VirticeShiftRightUp;
		}
		if(sct==2){
			a=VirticeShiftLeftUp;
			b=VirticeShiftRightUp;
			c=VirticeShiftLeftDown;
		}
		triangles[(sct+1)*triangleShift-6]=a;
		triangles[(sct+1)*triangleShift-5]=b;
		triangles[(sct+1)*triangleShift-4]=c;
		

		if(sct==1){
			a=VirticeShiftRightDown;
			b=VirticeShiftLeftDown;
			c=VirticeShiftRightUp;
		}
		if(sct==0){
			a=VirticeShiftRightDown;
			b=VirticeShiftRightUp;
			c=VirticeShiftLeftDown;
		}
		if(sct==3){
			a=VirticeShiftRightDown;
			b=VirticeShiftRightUp;
			c=VirticeShiftLeftDown;
		}
		if(sct==2){
			a=VirticeShiftRightDown;
			b=VirticeShiftLeftDown;
			c=VirticeShiftRightUp;
		}
		triangles[(sct+1)*triangleShift-3]=a;
		triangles[(sct+1)*triangleShift-2]=b;
		triangles[(sct+1)*triangleShift-1]=c;
		

		//Создаём массив вершин
		if(sct==0){
			// Fixed vertices are a five-point edge row and a four-vertex lip 0.1 closer to the
			// centre, running from y 0 down to -0.2.
			vertices[sct*virticeShift+0]=new Vector3(-1f,0.05f,-1.7f);
			vertices[sct*virticeShift+1]=new Vector3(-0.5f,0.05f,-1.7f);
			vertices[sct*virticeShift+2]=new Vector3(0,0.05f,-1.7f);
			vertices[sct*virticeShift+3]=new Vector3(0.5f,0.05f,-1.7f);
			vertices[sct*virticeShift+4]=new Vector3(1,0.05f,-1.7f);

			vertices[(sct+1)*virticeShift-4]=new Vector3(-1,-0.2f,-1.6f);
			vertices[(sct+1)*virticeShift-3]=new Vector3(1f,-0.2f,-1.6f);
			vertices[(sct+1)*virticeShift-2]=new Vector3(-1f,0f,-1.6f);
			vertices[(sct+1)*virticeShift-1]=new Vector3(1f,0f,-1.6f);

		}

		if(sct==1){
			vertices[sct*virticeShift+0]=new Vector3(-1f,0.05f,1.7f);
			vertices[sct*virticeShift+1]=new Vector3(-0.5f,0.05f,1.7f);
			vertices[sct*virticeShift+2]=new Vector3(0f,0.05f,1.7f);
			vertices[sct*virticeShift+3]=new Vector3(0.5f,0.05f,1.7f);
			vertices[sct*virticeShift+4]=new Vector3(1f,0.05f,1.7f);

			vertices[(sct+1)*virticeShift-4]=new Vector3(-1f,-0.2f,1.6f);
			vertices[(sct+1)*virticeShift-3]=new Vector3(1f,-0.2f,1.6f);
			vertices[(sct+1)*virticeShift-2]=new Vector3(-1f,0f,1.6f);
			vertices[(sct+1)*virticeShift-1]=new Vector3(1f,0f,1.6f);
		}

		if(sct==2){
			// Side sections run along z from 1.8 to -1.8 in steps of 0.9 instead of along x.
			vertices[sct*virticeShift+0]=new Vector3(1.05f,0.05f,1.8f);
			vertices[sct*virticeShift+1]=new Vector3(1.05f,0.05f,0.9f);
			vertices[sct*virticeShift+2]=new Vector3(1.05f,0.05f,0f);
			vertices[sct*virticeShift+3]=new Vector3(1.05f,0.05f,-0.9f);
			vertices[sct*virticeShift+4]=new Vector3(1.05f,0.05f,-1.8f);

			vertices[(sct+1)*virticeShift-4]=new Vector3(0.95f,-0.2f,1.8f);
			vertices[(sct+1)*virticeShift-3]=new Vector3(0.95f,-0.2f,-1.8f);
			vertices[(sct+1)*virticeShift-2]=new Vector3(0.95f,0,1.8f);
			vertices[(sct+1)*virticeShift-1]=new Vector3(0.95f,0,-1.8f);
		}

		if(sct==3){
			vertices[sct*virticeShift+0]=new Vector3(-1.05f,0.05f,1.8f);
			vertices[sct*virticeShift+1]=new Vector3(-1.05f,0.05f,0.9f);
			vertices[sct*virticeShift+2]=new Vector3(-1.05f,0.05f,0f);
			vertices[sct*virticeShift+3]=new Vector3(-1.05f,0.05f,-0.9f);
			vertices[sct*virticeShift+4]=new Vector3(-1.05f,0.05f,-1.8f);

			vertices[(sct+1)*virticeShift-4]=new Vector3(-0.95f,-0.2f,1.8f);
			vertices[(sct+1)*virticeShift-3]=new Vector3(-0.95f,-0.2f,-1.8f);
			vertices[(sct+1)*virticeShift-2]=new Vector3(-0.95f,0,1.8f);
			vertices[(sct+1)*virticeShift-1]=new Vector3(-0.95f,0,-1.8f);
		}
		Vector3 point=new Vector3();
		// Scanned points fill offsets 5 to 40 in row order, one index per ray.
		int VirticeShiftBase=sct*virticeShift+5;
		RaycastHit hit;
		// Odd rows have 4 points shifted by 0.25 and even rows have 5, which makes 36 points that
		// match the staggered grid the triangles index.
		for(i=1;i<9;i++){
			
			if(i%2!=0) {
				step=0.25f;
				lines=4;
			}
			else {
				step=0;
				lines=5;
			}

			for(j=0;j<lines;j++){
				if(sct<2){
					// For example, sct 0, i 1 and j 0 give x = -1.5+0.25 = -1.25, y = 0.25*1.1 =
					// 0.275 and z = -1.3-0.025 = -1.325.
					point.x=coord.x+dY*j+step;
					point.y=coord.y+x0*i*1.1f;
					point.z=coord.z-x0*i*0.1f;
				}
				else{
					point.y=coord.y+x0*i*1.1f;
					point.x=coord.x-x0*i*0.1f;
					point.z=coord.z-dY*j-step;
				}

				//Определяем точки пересечения
				int layerMask= 1 << 8 | 1 << 0 | 1 << 4;
				// The ray starts at the point in world space and tests layers 0, 4 and 8; its
				// length grows by row, from about 0.83 at i 1 to about 3.17 at i 8.
				if(Physics.Raycast(transform.parent.TransformPoint(point),transform.forward, out hit,0.5f+3*(i/9.0f), layerMask)){
					// A hit on layer 4 counts as no point in both arrays.
					if(hit.transform.gameObject.layer!=4){
						vertices[VirticeShiftBase]=transform.parent.InverseTransformPoint(hit.point)+new Vector3(0,0.05f,0);
						// GetSide is true on the side that transform.up points to, so only those
						// hits reach verticesOut.
						if(ScanerPlane.GetSide(hit.point)){
							verticesOut[VirticeShiftBase]=vertices[VirticeShiftBase];
						}
						else {
							verticesOut[VirticeShiftBase]=Vector3.zero;
						}
					}
					else{
						vertices[VirticeShiftBase]=Vector3.zero;
						verticesOut[VirticeShiftBase]=Vector3.zero;
					}
				}
				else {
					// A miss zeroes only vertices; verticesOut keeps its zero from allocation.
					vertices[VirticeShiftBase]=Vector3.zero;
				}
				VirticeShiftBase++;
			}
		}
		// Clears the tilt, then copies the whole index array, every section so far, to
		// trianglesOut, so after the last call it holds all four.
		this.transform.localEulerAngles=Vector3.zero;

		//Создаём выходной массив
		for(i=0; i <triangles.Length;i++)
			trianglesOut[i]=triangles[i];

	}	


	/// <summary>
	/// Marks rejected triangles with -1 and compacts both lists; running it again would see already
	/// shortened arrays.
	/// </summary>
	public void ClearTriangles(){
		int DelTrCount=0;
		int DelTrCountOut=0;
		float dist1=0;
		float dist2=0;
		float dist3=0;
		int i;

		// Each triangle counts as kept first and is taken off again when rejected.
		for(i=0;i<triangles.Length/3;i++){ 
			DelTrCount=DelTrCount+3;
			DelTrCountOut=DelTrCountOut+3;
			dist1=Vector3.Distance(vertices[triangles[i*3]],vertices[triangles[i*3+1]]);
			dist2=Vector3.Distance(vertices[triangles[i*3+1]],vertices[triangles[i*3+2]]);
			dist3=Vector3.Distance(vertices[triangles[i*3+2]],vertices[triangles[i*3]]);

			// A triangle is dropped if any corner is zero or any edge is between 0.9 and 2 long;
			// the lip edge from offset 0 to 4 is exactly 2 in sections 0 and 1, so that triangle
			// stays.
			if(vertices[triangles[i*3]]==Vector3.zero ||
				vertices[triangles[i*3+1]]==Vector3.zero ||
				vertices[triangles[i*3+2]]==Vector3.zero ||
				((dist1>0.9f && dist1<2)) ||
  				((dist2>0.9f && dist2<2)) ||
				((dist3>0.9f && dist3<2))
				){
				triangles[i*3]=-1;
				triangles[i*3+1]=-1;           
				triangles[i*3+2]=-1;
				DelTrCount-=3;
			}
			//Для Выходного массива
			if(verticesOut[trianglesOut[i*3]]==Vector3.zero ||
				verticesOut[trianglesOut[i*3+1]]==Vector3.zero ||
				verticesOut[trianglesOut[i*3+2]]==Vector3.zero){
				// The output list uses only the zero test, which also drops every triangle that
				// touches a fixed vertex.
				trianglesOut[i*3]=-1;
				trianglesOut[i*3+1]=-1;           
				trianglesOut[i*3+2]=-1;
				DelTrCountOut-=3;
			}
		}

		// -1 is never a valid index, so survivors can be copied in order by skipping it.
		int[] newTriangles=new int[DelTrCount];
		int[] newTrianglesOut=new int[DelTrCountOut];

		//Печёные трэугольники
		int j=0;
		int k=-1;
		for(j=0;j<triangles.Length;j++)
			if(triangles[j]!=-1){
				k++;
				newTriangles[k]=triangles[j];
			}
		// vertices is not compacted, so zero entries stay in the mesh but no triangle refers to
		// them.
		triangles=newTriangles;
		
		  //Печёные трэугольники для выходного массива
		k=-1;
		for(j=0;j<trianglesOut.Length;j++)
			if(trianglesOut[j]!=-1){
				k++;
				newTrianglesOut[k]=trianglesOut[j];
			}
		trianglesOut=newTrianglesOut;
	}

	public void Start () {
		//Объявляем и создаём массивы
		

		//Инициализируем скриптовый объект PortalColisionController, который содержит контейнер с информацией о всех коллайдерах.
		GameObject PortalController= GameObject.FindWithTag("PortalController");
		// Init later registers the output mesh with this controller.
		PCScript = (PortalColisionController)PortalController.GetComponent("PortalColisionController");
		
		// Four sections give 816 indices and 180 vertices per array.
		triangles=new int[triangleShift*4];
		vertices=new Vector3[virticeShift*4];
		trianglesOut=new int[triangleShift*4];
		verticesOut=new Vector3[virticeShift*4];
		ScanerPlane=new Plane(transform.up, transform.position-transform.up*0.8f);
		StartCoroutine(Init());
	}


	/// <summary>
	/// The four sections and the cleanup run in sequence before any mesh is built.
	/// </summary>
	public IEnumerator Init(){
		yield return StartCoroutine("ProcessedSection",0);
		yield return StartCoroutine("ProcessedSection",1);
		yield return StartCoroutine("ProcessedSection",2);
		yield return StartCoroutine("ProcessedSection",3);
		yield return StartCoroutine("ClearTriangles");
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
      	// Adds a MeshCollider when none exists before assigning the new mesh.
      	if(!((MeshCollider)  transform.GetComponent(typeof(MeshCollider)))){
			transform.gameObject.AddComponent(typeof(MeshCollider));
		}
		((MeshCollider)  transform.GetComponent(typeof(MeshCollider))).sharedMesh=null;
		((MeshCollider)  transform.GetComponent(typeof(MeshCollider))).sharedMesh=mesh;
		
		Mesh meshOut= new Mesh();
		meshOut.vertices=verticesOut;
		meshOut.triangles=trianglesOut;
		// The id is 1 for a parent tagged Portal1 and 2 for any other tag.
		if(transform.parent.tag=="Portal1")PCScript.AddCollision(transform.collider, meshOut, 1);
		else PCScript.AddCollision(transform.collider, meshOut, 2);

		// Resets local position and rotation to zero at the end.
		transform.localPosition=Vector3.zero;
		Vector3 euler = Vector3.zero;
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = euler;
		transform.localRotation = rotation;
	}
}
