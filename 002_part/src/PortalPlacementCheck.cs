/*
 * Tests whether a rectangular area fits on the surface below this probe object and reports a
 * centre for it to the portal controller. On the first Update the probe aborts if a trigger
 * contact was recorded. Otherwise it checks four points around its centre, then turns in 20-degree
 * steps. On each heading it keeps the nearer of a swept-collision hit and the surface edge.
 * CalculateNewCenter pushes a growing box away from these points to find a centre, or returns
 * FaultPoint. The result goes to CreatePortals, and the probe and its helper cube are destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class PortalPlacementCheck : MonoBehaviour {
    public GameObject SoundObject; // Звук
    /// <summary>
    /// Base stays at the probe's starting pose while the probe rotates, so boundary points and the
    /// final centre are all expressed in its local frame.
    /// </summary>
    GameObject Base; // Невидимый белый фон
    /// <summary>
    /// Set in Start to 0.8 along -up; surface probes, the sound and the reported position are all
    /// offset by it.
    /// </summary>
    Vector3 ZeroPoint; // Хелпер для раскидывания рэйков

    /// <summary>
    /// Set by any trigger contact before the first Update, which then aborts the placement.
    /// </summary>
    bool Cancel = false; // Флаг ошибки триггера
    /// <summary>
    /// Makes the placement check run only on the first Update.
    /// </summary>
    bool Once = false;

    float Side = 1.5f; // Полу-сторона проверяемого квадрата
    float Grid = 0.05f; // Размер одного учёта точки в проверяемом квадрате

    int arrayWidth, arrayHeight;

    int Width; // Ширина квадрата
    int Height; // Высота

    int Step = 20; // Шаг проверки круга ['По часовой']
    int StepCount; // Сколько точек нужно проверить

    float Relation = 1.5f; // Отношение сторон (широкий квадрат / узкий)
    float RayStep = 0.25f; // Шаг рэйков (лучей)

    PortalColisionController PCScript; // Ссылка на контроллер

    /// <summary>
    /// Each entry is (Base x, Base z / Relation, heading number 1..StepCount); only the first
    /// PointCount entries are filled.
    /// </summary>
    Vector3[] Points; // Массив возможного цента
    Vector4[] NewPoints; // Массив оставшихся, после корректировки
    int PointCount = 0; // Для точного подсчёта после корректировки
    int NewPointCount = 0;

    /// <summary>
    /// Marks failure both as a 3D centre and, through its x and y, as the 2D result of the box
    /// search.
    /// </summary>
    Vector3 FaultPoint = new Vector3(-100,-100,-100); // Значение в случае несовместимости пользователь-одета

    int cUncalcPoint = 0; // Константы-подсказки для Vector4
    int cAlonePoint = 1;
    int cDoublePoint = 2;
	
    int cNoVector = 0;
    int cCustomVector = 1;
    int cHorizontalVector = 2;
    int cVerticalVector = 3;

    public PortalPlacementCheck() {
        // With the defaults arrayWidth = (int)(2 * 1.5 / 0.05) = 60 and arrayHeight = 90;
        // StepCount = 360 / 20 = 18 headings, which also sizes Points in Start.
        arrayWidth = (int) (2 * Side / Grid);
        arrayHeight = (int) (arrayWidth * 1.5f);
        Width = arrayWidth;
        Height = arrayHeight;
        StepCount = 360 / Step;
    }

	
    /// <summary>
    /// Bisects between OldPoint, taken as on the surface, and NewPoint, taken as off it, keeping
    /// whichever half still straddles the edge until they are within 0.05, then returns the last
    /// on-surface point. A gap of 1.2 needs five midpoints (0.6, 0.3, 0.15, 0.075, 0.0375 apart).
    /// </summary>
    public Vector3 GetNewPoint(Vector3 OldPoint, Vector3 NewPoint) {
        if(Vector3.Distance(OldPoint, NewPoint) <= 0.05f) {
            return OldPoint;
        }
        Vector3 Coin = NewPoint - (NewPoint - OldPoint) / 2;
        return GetStateForPoint(Coin) == true ? GetNewPoint(Coin, NewPoint) : GetNewPoint(OldPoint, Coin);
    }
	
    /// <summary>
    /// A point is on the surface when a ray cast along -up from 0.8 below it, limited to 0.01 and
    /// to layer 8, hits within 0.001. Each collider hit this way is added once, by instance ID, to
    /// the controller's IgnoredWalls_Tmp.
    /// </summary>
    public bool GetStateForPoint(Vector3 Point) { // Проверка точки
        RaycastHit hit; // Луч для определения нижней точки коллайдера
        int _point_is_free;
        if(Physics.Raycast(Point + ZeroPoint, -transform.up, out hit, + 0.01f, 1 << 8)) {
            if(hit.distance < 0.001f) {
                if(!PCScript.IgnoredWalls_Tmp.ContainsKey(hit.collider.GetInstanceID())) {
                    PCScript.IgnoredWalls_Tmp.Add(hit.collider.GetInstanceID(), hit.collider);
                }
                _point_is_free = 1;
            } else {
                _point_is_free = 0;
            }
        } else _point_is_free = 0;
        return _point_is_free == 1;
    }
	
    /// <summary>
    /// Probes straight ahead at 1.33, 2.66 and 3.99 times maxLength in local units. At the first
    /// probe off the surface it bisects back from the last good point and returns that edge in
    /// Base's frame. Vector3.zero means the surface continued past all three probes.
    /// </summary>
    public Vector3 GetBottomPoint(float maxLength) { // Определяем нижнюю точку если таковая найдётся
        float step = maxLength * 1.33f;
        Vector3 oldPoint = transform.position;
        Vector3 _bottom_point = Vector3.zero;
        for(int i = 1; i <= 3; i ++) {
            Vector3 kkP = transform.TransformPoint(new Vector3(0, 0, step * i));
            if(!GetStateForPoint(kkP)) {
                Vector3 New = Base.transform.InverseTransformPoint(GetNewPoint(oldPoint, kkP));
                _bottom_point = New;
                break;
            } else {
                oldPoint = kkP;
            }
        }

        return _bottom_point;
    }
	
    /// <summary>
    /// Sweeps the rigidbody forward up to maxLength. A hit comes back in Base's frame with its
    /// height set to 0, and Vector3.zero means nothing was hit.
    /// </summary>
    public Vector3 GetCollisionPoint(float maxLength) {
        RaycastHit Result = new RaycastHit();
        Vector3 _col_point;
        if(rigidbody.SweepTest(transform.forward,out Result,maxLength)) {
            Result.point = Base.transform.InverseTransformPoint(Result.point);
            int _height = 0;
            Result.point = new Vector3(Result.point.x,_height,Result.point.z);
            _col_point = Result.point;
        } else {
            _col_point = Vector3.zero;
        }
        return _col_point;
    }


    /// <summary>
    /// Marks each point as double when the next heading, taken cyclically, also gave a point, and
    /// sets w from that segment's angle to the up axis. Within 25 degrees of vertical it is
    /// cVerticalVector, within 25 of horizontal cHorizontalVector, otherwise cCustomVector. A lone
    /// point, or the only point, gets cNoVector.
    /// </summary>
    public Vector3 CalculateNewCenter() { // Самый сложный метод, сверхоптимизированный, трудно писать, трудно читать
        Vector3 CPoint;
        Vector3 NextPnt;
        int _near;
        int i;
        float TMP;
        int type;

        float limit = 25;
        NewPoints = new Vector4[PointCount];
        for(i = 0; i < PointCount; i++) {

            CPoint = Points[i];
            NewPointCount ++;
            if(PointCount > 1) {
                if(i == PointCount - 1) NextPnt = Points[0];
                else NextPnt = Points[i + 1];
                _near = (int) (NextPnt.z - CPoint.z);
                // A difference of 1 - StepCount (-17) is the wrap from the last heading back to
                // the first, so it also counts as adjacent.
                if(_near == 1 || _near == 1 - StepCount) {
                    TMP = Vector2.Angle(new Vector2(NextPnt.x - CPoint.x, NextPnt.y - CPoint.y), Vector2.up);
                    if(TMP < limit || TMP > 180 - limit) type = cVerticalVector;
                    else if(TMP > 90 - limit && TMP < 90 + limit) type = cHorizontalVector;
                    else type = cCustomVector;

                    NewPoints[NewPointCount - 1].z = cDoublePoint;
                    NewPoints[NewPointCount - 1].w = type; //* w = направление/slope
                    NewPoints[NewPointCount - 1].x = CPoint.x;
                    NewPoints[NewPointCount - 1].y = CPoint.y;
                } else {
                    NewPoints[NewPointCount - 1].z = cAlonePoint;
                    NewPoints[NewPointCount - 1].w = cNoVector;
                    NewPoints[NewPointCount - 1].x = CPoint.x;
                    NewPoints[NewPointCount - 1].y = CPoint.y;
                }
            } else {
                NewPoints[0].z = cAlonePoint;
                NewPoints[0].w = cNoVector;
                NewPoints[0].x = CPoint.x;
                NewPoints[0].y = CPoint.y;
            }
        }
		
        Vector2 TrCenter = Vector2.zero;
        float BoxSize = 19.5f;
        // Runs the box search with sides 1.95, 3.9, ... 19.5, each starting from the previous
        // centre, and stops at the first failure.
        for(int index = 1; index <= 10; index ++) {
            TrCenter = GetNewCenterShiftingBoxFromPoints(TrCenter, BoxSize * index / 10);//* Алгоритм, чтобы дать втиснуться в узкие проходы
            if(TrCenter == new Vector2(FaultPoint.x,FaultPoint.y))
                return FaultPoint;
        }
		
        // Undoes AddPoint's division so y is back on Base's z scale.
        TrCenter.y *= Relation;
		
        // Converts to world space and lowers the centre by 0.8001 along Base's up, just below the
        // 0.8 depth the surface was probed at.
        return Base.transform.TransformPoint(new Vector3(TrCenter.x, 0, TrCenter.y)) - Base.transform.up * (0.8001f);
    }
	
	
    /// <summary>
    /// Places a square of side Size at Center. For each point strictly inside, it shifts the square
    /// by the smallest distance that puts the point on an edge. Points on a horizontal segment
    /// allow only vertical shifts and vertical ones only horizontal shifts; others use the nearest
    /// of the four edges. U, D, L and R add up the shifts made for top, bottom, left and right
    /// edges.
    /// </summary>
    Vector2 GetNewCenterShiftingBoxFromPoints(Vector2 Center, float Size) {
        Vector2 UpLeft = new Vector2(Center.x - Size / 2,Center.y + Size / 2);
        Vector2 DownRight = new Vector2(Center.x + Size / 2,Center.y - Size / 2);
        float Up, Down, Left, Right;
        float L = 0, R = 0, U = 0, D = 0;
        float TMP;
        Vector4 CPoint;
        Vector4 KPoint;
        bool OutOfIt;

        Vector2 MinPoint = new Vector2(-Size / 2,Size / 2);
        Vector2 MaxPoint = new Vector2(Size / 2,-Size / 2);
        for(int PCoords = 0; PCoords < NewPointCount; PCoords ++) {
            CPoint = NewPoints[PCoords];
            if(PCoords == 0) KPoint = NewPoints[NewPointCount - 1];
            else KPoint = NewPoints[PCoords - 1];
            if(UpLeft.x < CPoint.x && DownRight.x > CPoint.x && UpLeft.y > CPoint.y && DownRight.y < CPoint.y) {
				//* Подгоняет центр сперва так, чтобы выйти из точки (при первых итерациях, а дальше он двигает раз на шаг неопределённости)
                Up = UpLeft.y - CPoint.y;
                Down = CPoint.y - DownRight.y;
                Right = DownRight.x - CPoint.x;
                Left = CPoint.x - UpLeft.x;
                // KPoint is the previous point; when it starts a segment ending here, that
                // segment's direction also governs this point.
                if(CPoint.w == cHorizontalVector || (KPoint.z >= cDoublePoint && KPoint.w == cHorizontalVector)) { //* Если горизотальный вектор (по часовой)
                    TMP = Mathf.Min(Up, Down);
                    if(TMP == Up) {
                        UpLeft.y -= TMP;
                        DownRight.y -= TMP;
                        Center.y -= TMP;
                        U += TMP;
                    } else if(TMP == Down) {
                        UpLeft.y += TMP;
                        DownRight.y += TMP;
                        Center.y += TMP;
                        D += TMP;
                    }
                } else if(CPoint.w == cVerticalVector || (KPoint.z >= cDoublePoint && KPoint.w == cVerticalVector)) {
                    TMP = Mathf.Min(Right, Left);
                    if(TMP == Right) {
                        UpLeft.x -= TMP;
                        DownRight.x -= TMP;
                        Center.x -= TMP;
                        R += TMP;
                    } else if(TMP == Left) {
                        UpLeft.x += TMP;
                        DownRight.x += TMP;
                        Center.x += TMP;
                        L += TMP;
                    }
                } else {
                    TMP = Mathf.Min(Up, Mathf.Min(Down, Mathf.Min(Right, Left)));
                    if(TMP == Up) {
                        UpLeft.y -= TMP;
                        DownRight.y -= TMP;
                        Center.y -= TMP;
                        U += TMP;
                    } else if(TMP == Down) {
                        UpLeft.y += TMP;
                        DownRight.y += TMP;
                        Center.y += TMP;
                        D += TMP;
                    } else if(TMP == Right) {
                        UpLeft.x -= TMP;
                        DownRight.x -= TMP;
                        Center.x -= TMP;
                        R += TMP;
                    } else if(TMP == Left) {
                        UpLeft.x += TMP;
                        DownRight.x += TMP;
                        Center.x += TMP;
                        L += TMP;
                    }
                }

            }
        }
		
		
        // Center must stay inside the Size-wide square around the origin, not around the incoming
        // Center; with Size 1.95 that is within 0.975 on each axis.
        OutOfIt = MinPoint.x < Center.x && MaxPoint.x > Center.x && MinPoint.y > Center.y && MaxPoint.y < Center.y;
		
        // Moving both ways on one axis means points pin the square from opposite sides, so that is
        // a failure too. With no points the centre stays put and succeeds.
        return (L > 0 && R > 0) || (U > 0 && D > 0) || OutOfIt == false ? new Vector2(FaultPoint.x,FaultPoint.y) : Center;
    }
	
    /// <summary>
    /// Stores Base x, then Base z divided by Relation so the longer axis maps to a square, then the
    /// heading number for adjacency checks.
    /// </summary>
    public void AddPoint(Vector3 pnt, int num) {
        pnt.z = pnt.z * (1 / Relation); // * Поправляем отношение
        Points[PointCount] = new Vector3(pnt.x, pnt.z, num);
        PointCount ++;
    }

	
    /// <summary>
    /// The controller is told the result whether or not a centre was found, and the probe then
    /// destroys itself.
    /// </summary>
    public void CheckAround() { // * Главный метод проверки, сперва проверяет есть ли внутри область (4 точки), затем по часовой стрелке обходит центр со стороной Side * 2 * Relation (по XZ идёт проверка на Side * 1)
        int DegreeCount = 0; // * Сумма градусов
        float Alpha = 0; // * Длина этого градуса (Mathf.Cos(DegreeCount)(0..PI))
        Vector3 NewCenter = FaultPoint;

        Base = GameObject.CreatePrimitive(PrimitiveType.Cube);
        // Base serves only as a coordinate frame, so its collider is removed.
        Destroy(Base.GetComponent(typeof(Collider)));
        Base.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        Base.transform.position = transform.position;
        Base.transform.rotation = transform.rotation;
        Base.transform.parent = transform.parent;
        bool C1 = GetStateForPoint(transform.TransformPoint(new Vector3(-0.15f, 0, 0.15f)));
        bool C2 = GetStateForPoint(transform.TransformPoint(new Vector3(0.15f, 0, -0.15f)));
        bool C3 = GetStateForPoint(transform.TransformPoint(new Vector3(-0.15f, 0, -0.15f)));
        bool C4 = GetStateForPoint(transform.TransformPoint(new Vector3(0.15f, 0, 0.15f))); //* Проверяем 4 точки вокруг центра
        if(C1 && C2 && C3 && C4) { //* Если все точки на поверхности, то продолжаем проверку
            for(int u = 1; u <= StepCount; u ++) {
                // Spins the probe about its own up axis; Base stays put, so headings are measured
                // from the starting forward.
                transform.Rotate(Vector3.up * (Step));
                DegreeCount += Step;
                // Alpha = 1.5 * (1 + min(0.75 * |cos|, 0.5)). It is 2.25 near the starting forward
                // axis and its opposite, falls to 1.5 at 90 degrees, and is about 1.70 at 80
                // degrees.
                Alpha = Side * (1 + Mathf.Clamp(0.75f * Mathf.Abs(Mathf.Cos(DegreeCount * Mathf.Deg2Rad)), 0, Relation - 1));
				
                Vector3 ColPoint = GetCollisionPoint(Alpha); //Колизия
                Vector3 BtPoint = GetBottomPoint(Alpha); //Низ
				
                Vector3 ChosenPoint = Vector3.zero;
                // Both helpers use Vector3.zero for no result; when both have one, the one nearer
                // Base's origin bounds this heading.
                if(ColPoint != Vector3.zero && BtPoint != Vector3.zero) {
                    if(Vector3.Distance(Vector3.zero, ColPoint) < Vector3.Distance(Vector3.zero, BtPoint))
                        ChosenPoint = ColPoint;
                    else ChosenPoint = BtPoint;
                } else if(ColPoint != Vector3.zero) {
                    ChosenPoint = ColPoint;
                } else if(BtPoint != Vector3.zero) {
                    ChosenPoint = BtPoint;
                } else
                    ChosenPoint = FaultPoint;
				
                if(ChosenPoint != FaultPoint) //Если ни одно из прошлых условий не было удовлетворено, то пропускаем точку
                    AddPoint(ChosenPoint, u);
            }
            NewCenter = CalculateNewCenter();
        }

        // NewCenter is still FaultPoint if the four-point test or the box search failed.
        if(NewCenter == FaultPoint)
            FailSound();


        PCScript.CreatePortals(NewCenter != FaultPoint, NewCenter, transform.position + ZeroPoint);
        DestroyChecker();
    }
	
    public void OnTriggerEnter(Collider other) { // Ошибка, триггер сработал - отмена
        Cancel = true;
    }
	
    /// <summary>
    /// Needs an object tagged PortalController carrying a PortalColisionController.
    /// </summary>
    public void Start () {
        GameObject ControllerObj = GameObject.FindWithTag("PortalController");
        PCScript = (PortalColisionController) ControllerObj.GetComponent("PortalColisionController");
        ZeroPoint = -transform.up * (0.3f + 0.5f);
        Points = new Vector3[StepCount];
    }
	
    /// <summary>
    /// A trigger contact recorded before the first Update reports failure with a zero centre and
    /// destroys the probe; otherwise the collider is made solid before the check.
    /// </summary>
    public void Update () {
        if(!Once) {
            if(!Cancel)
                collider.isTrigger = false;
            else {
                FailSound();
                PCScript.CreatePortals(false, Vector3.zero, transform.position + ZeroPoint);
                DestroyChecker();
                return;
            }

            Once = true;
            CheckAround();
        }
    }
	
    /// <summary>
    /// Base is a sibling rather than a child, so it must be destroyed separately.
    /// </summary>
    public void DestroyChecker() {
        DestroyImmediate(Base);
        DestroyImmediate(gameObject);
    }
	
    public void FailSound() {
        // The sound object spawns at the probe depth and is initialised with its
        // Portal_InvalidSurface value.
        GameObject TempObj = (GameObject) Instantiate(SoundObject, transform.position + ZeroPoint, Quaternion.identity);
        PortalShootSound snd = (PortalShootSound) TempObj.GetComponent(typeof(PortalShootSound));
        snd.Init(snd.Portal_InvalidSurface);
    }
}
