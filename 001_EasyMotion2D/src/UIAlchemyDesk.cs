/*
 * Runs a match-style board of AlchemyElement pieces laid out on a square grid. It draws the pieces
 * as one mesh for the UI sprite and turns presses and drags into swaps. StartGame resets state and
 * asks AlchemyUtils to generate pieces. Each generation or accepted swap ends with CheckWon, whose
 * callback deletes matched pieces and generates again, so the cycle repeats until nothing matches.
 * FixedUpdate advances every element with a smoothed time step and rebuilds the vertex, UV and
 * color lists when the contents changed; OnFill then hands those lists to the renderer. The
 * collider is a trigger while a move plays out, and gameOver and canTouch gate input.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIAlchemyDesk : UIBaseSprite {

    #region public

       public GUIAlchemyGameHandler parentActivity;

       /// <summary>
       /// Vertices, uvs and cols are cleared and refilled together in OnModifyContent and copied
       /// out together in OnFill, so their contents always come from the same pass over the
       /// elements.
       /// </summary>
       internal List<Vector3>   Vertices = new List<Vector3>();
       List<Vector2>            uvs   = new List<Vector2>();
       List<Color>              cols  = new List<Color>();

       /// <summary>
       /// list holds the elements that are updated and drawn, and matrix maps each grid cell to its
       /// element. Add writes to both, but RemoveFromList only touches list, so a cell can still
       /// point at a removed element until ClearMatrix nulls it.
       /// </summary>
       List<AlchemyElement>       list = new List<AlchemyElement>();
       AlchemyElement[,]          matrix = new AlchemyElement[6,6];
       int                        size = 6;

       /// <summary>
       /// One string per column; FetchItem consumes these one character at a time from the front.
       /// </summary>
       public string[] items = new string[6];

       public bool canTouch = true;
       public AlchemyElement selected = null;

       public int m_score = 0;

       public int level = 1;

       public bool gameOver = true;

       public BoxCollider boxCollider;

       /// <summary>
       /// Notifies parentActivity only when the value actually differs, so parentActivity must be
       /// assigned before the first real change.
       /// </summary>
       public int score{ 
           get{
               return m_score;
           }
           set{
               if(m_score != value){
                   m_score = value;
                   parentActivity.SetScore(m_score);
               }
           }
       }


       /// <summary>
       /// Size of the matrix
       /// </summary>
       /// <value>The size.</value>
       public int Size { get{
               return size;
           }
           // Reallocating the matrix discards every placed element, and cellSize is recomputed for
           // the new count.
           set{
               size = value;
               matrix = new AlchemyElement[size,size];
               UpdateCellSize();

           }
       }

    #endregion

    #region static

       /// <summary>
       /// cuWidth, cuHeight and cellSize are static, so the width and height setters on any
       /// instance change the geometry that every desk and the static GetCellPosition use.
       /// </summary>
       static int cuWidth = 410;
       static int cuHeight = 410;

       public static Vector2 cellSize = Vector2.one;

       public int width{ 
           get{
               return cuWidth;
           } 
           set{
               cuWidth = value;
               UpdateCellSize();
           }
       }
       
       public int height{ 
           get{
               return cuHeight;
           } 
           
           set{
               cuHeight = value;
               UpdateCellSize();
           }
       }
    #endregion

    #region controlling fields

       /// <summary>
       /// Cached Transform of Desk
       /// </summary>
       Transform     cachedTransform;

       /// <summary>
       /// changed asks FixedUpdate to rebuild the mesh lists, while mPressed and drag follow one
       /// press so OnDrag can turn it into a swap.
       /// </summary>
       bool changed = false;
       bool mPressed = false;
       Vector2 drag = Vector2.zero;

       float timeLeft;
       float gameTime = 60f;
    #endregion

    #region Unity
       /// <summary>
       /// With the defaults of 410 by 410 and size 6, UpdateCellSize gives cells of about 68.33
       /// units. The collider starts as a trigger while no game is running.
       /// </summary>
       void Awake(){
          if ( atlas != null ) sprite = atlas.spriteList[0];
          cachedTransform = transform;
          UpdateCellSize();
          this.boxCollider.isTrigger = true;
       }
    #endregion

       #region Game API

       public static bool isGame = false;

       /// <summary>
       /// The previous board is cleared before generation so old pieces leave list. The timer runs
       /// for gameTime (60 s), and OnGenereateFinish is the callback that starts the match-check
       /// chain.
       /// </summary>
       public void StartGame(string[] items){
           this.boxCollider.isTrigger = false;
           this.items = items;
           score = 0;
           gameOver = false;
           score = 0;
           level = 1;
           ClearMatrix();
           GUIAlchemyGameHandler.itemsWay = "";
           timeLeft = gameTime;
           World.Instance.TimerService.StartTimer(ETimer.alchemy_timer, gameTime, gameTime, null);
           AlchemyUtils.GenerateNewItems(this, OnGenereateFinish);
       }
    
       void UpdateCellSize(){
           cellSize = new Vector2(cuWidth / (float)size,cuHeight / (float)size);
       }
       #endregion

       /// <summary>
       /// flag becomes true when the contents were rebuilt or when any element's Update reports a
       /// change. canTouch is reset to true on every step and passed by ref through each element's
       /// Update, so OnPress sees the value the elements leave.
       /// </summary>
       void FixedUpdate(){
           bool flag = false;

           if ( changed ){
               OnModifyContent();
               changed = false;
               flag = true;
           }

           float realElTime = Tick();
           canTouch = true;

           // A finished tween can clear matched elements from the list while it is walked, so it goes by index.
           for (int i = 0; i < list.Count; i++) {
               if(list[i].Update(realElTime,Vertices,ref canTouch))
                  flag = true;
           }


           if ( flag ){
               MarkAsChanged();
           }
       }

       /// <summary>
       /// Each element appends its own geometry in list order after the three lists are emptied.
       /// </summary>
       void OnModifyContent(){
           Vertices.Clear();
           uvs.Clear();
           cols.Clear();
           
           list.ForEach(delegate(AlchemyElement obj) {
               obj.Fill(Vertices,uvs,cols);
           });
       }

       /// <summary>
       /// Only the first three buffers are filled; the _i buffers are left untouched.
       /// </summary>
       public override void OnFill(BetterList<Vector3> verts , BetterList<Vector2> uvs, BetterList<Color> cols,
               BetterList<Vector3> verts_i, BetterList<Vector2> uvs_i, BetterList<Color> cols_i )
       {
           verts.AddRange( this.Vertices.ToArray() );
           uvs.AddRange( this.uvs.ToArray() );
           cols.AddRange( this.cols.ToArray() );
       }

       /// <summary>
       /// The element's own x and y are set here, and it overwrites whatever the cell held without
       /// removing that element from list.
       /// </summary>
       public void Add(AlchemyElement ell,int x,int y){
           list.Add(ell);
           ell.x = x;
           ell.y = y;
           matrix[x,y] = ell;
           changed = true;
       }

       public void RemoveFromList(AlchemyElement ell){
           if(list.Contains(ell))
              list.Remove(ell);
           changed = true;
       }

       public void Clear(){
           list.Clear();
           changed = true;
       }

       void ClearMatrix(){
           for(int i = 0;i < 6;i++){
               for(int j = 0;j < 6;j++){
                   if( matrix[i,j] != null){
                       RemoveFromList( matrix[i,j] );
                       matrix[i,j] = null;
                   }
               }
           }
       }

       public AlchemyElement[,] GetMatrix(){
           return matrix;
       }

       /// <summary>
       /// The corner sits at minus half the desk size plus half a cell, which is the centre of cell
       /// 0,0. For example, with 410 and 6 that centre is -205 + 34.17 = -170.83, so x = 2 gives
       /// -170.83 + 2 × 68.33 = -34.17.
       /// </summary>
       public static Vector3 GetCellPosition(int x, int y) {
           Vector2 corner = new Vector2(-cuWidth * 0.5f, -cuHeight * 0.5f);
           corner += cellSize * 0.5f;
           return new Vector3(corner.x + cellSize.x * x, corner.y + cellSize.y * y, 0f);
       }
    
       public void OnPress (bool isPressed) {
           if ( this.gameOver) return;

           drag = Vector2.zero;

           if( !canTouch) return;

           mPressed = isPressed;

           if(!isPressed) return;

           Vector3 localPos = cachedTransform.InverseTransformPoint(UIBaseCamera.currentCamera.ScreenToWorldPoint(UIBaseCamera.currentTouch.pos));
           // Local coordinates have their origin at the desk centre, so the floored cell offset is
           // shifted by size/2. For example, x = -40 with 68.33-unit cells gives floor(-0.585) =
           // -1, plus 3, which is column 2.
           int x = Mathf.FloorToInt(localPos.x / cellSize.x) + size / 2 ;
           int y = Mathf.FloorToInt(localPos.y / cellSize.y) + size / 2 ;

           if(x < 0 || x >= size || y < 0 || y >= size) return;

           // A first press selects the cell and starts a looping scale. A second press swaps if
           // CanChange allows it, plays a ping-pong animation back if the cells are only adjacent,
           // and otherwise moves the selection to the new cell.
           if(selected == null){
               selected = matrix[ x, y];
               selected.AddLoopScale();
           }
           else{
               if(AlchemyUtils.CanChange(selected, matrix[ x, y], matrix)){
                   selected.ResetScale();
                   AddItemWay(selected, matrix[ x, y]);
                   // When the swap animation ends, CheckWon decides whether matches remain. If
                   // none were found and the timer already set gameOver, the game-over deferred by
                   // OnEndGameTimer is reported here.
                   AlchemyUtils.Change(selected, matrix[ x, y], matrix, delegate(object sender ,EventArgs e) {
                       bool waa = AlchemyUtils.CheckWon(this,  delegate(object senderr,EventArgs er) {
                                       AlchemyUtils.DelWonElements(this);
                                       AlchemyUtils.GenerateNewItems(this, OnGenereateFinish);
                       });

                       if(!waa){
                            if(gameOver){
                                parentActivity.GameOver();
                            }
                       }
                   });

                   // The collider stays a trigger until OnGenereateFinish finds no further match.
                   this.boxCollider.isTrigger = true;
                   
                   selected = null;
               }
               else{
                   selected.ResetScale();

                   if ( AlchemyUtils.isBesideEllements(selected,matrix[ x, y]) ) {
                       this.boxCollider.isTrigger = true;
                       AlchemyUtils.PinPongChange(selected, matrix[ x, y], delegate(object sender ,EventArgs e) {
                           this.boxCollider.isTrigger = false;
                           
                           if(gameOver){
                               parentActivity.GameOver();
                           }
                       });
                       selected = null;         
                   }
                   else {
                       selected = matrix[ x, y];
                       selected.AddLoopScale();
                   }

               }
           }

       }

       /// <summary>
       /// drag adds up movement since the press. Once it passes 30 units with a selection, mPressed
       /// is cleared so the drag resolves only once, and the neighbour in the drag direction gets
       /// the same swap or ping-pong as a second press.
       /// </summary>
       public void OnDrag (Vector2 delta) {
           if ( this.gameOver) return;


           if(!mPressed) return;
           drag += delta;

           if(drag.magnitude > 30f && selected != null)
           {
               mPressed = false;
               AlchemyElement ell = AlchemyUtils.GetEllementOnDragDirection( selected, drag, this);

               if(ell != null){
                   
                   selected.ResetScale();
                   AlchemyElement obj = selected;
                   selected = null;
                   
                   if(AlchemyUtils.CanChange(obj, ell, matrix))
                   {
                       AddItemWay( obj, ell);
                       AlchemyUtils.Change(obj, ell, matrix, delegate(object sender ,EventArgs e) {
                           
                           bool waa = AlchemyUtils.CheckWon(this,  delegate(object senderr,EventArgs er) {
                               AlchemyUtils.DelWonElements(this);
                               AlchemyUtils.GenerateNewItems(this, OnGenereateFinish);
                           });

                           if(!waa){
                               if(gameOver){
                                    parentActivity.GameOver();
                               }
                           }
                       });
                       this.boxCollider.isTrigger = true;
                   }
                   else{
                       AlchemyUtils.PinPongChange(obj, ell, delegate(object sender ,EventArgs e) {
                           this.boxCollider.isTrigger = false;
                           
                           if(gameOver){
                               parentActivity.GameOver();
                           }
                       });
                       this.boxCollider.isTrigger = true;
                   }
               }

           }
           
       }

    #region Generation
       /// <summary>
       /// If CheckWon found matches, its callback deletes them and regenerates, which leads back
       /// here. Only when no match is left is the collider released and a pending game-over
       /// reported.
       /// </summary>
       public void OnGenereateFinish(object sender,EventArgs e){
           bool waa = AlchemyUtils.CheckWon(this,  delegate(object senderr,EventArgs er) {
               AlchemyUtils.DelWonElements(this);
               AlchemyUtils.GenerateNewItems(this, OnGenereateFinish);
           });

           if(!waa){
               if(gameOver){
                   parentActivity.GameOver();
               }
           }

           if(!waa)
               this.boxCollider.isTrigger = false;
       }
    #endregion


       /// <summary>
       /// Takes the first character of the column's string and removes it, so "abc" yields "a" and
       /// leaves "bc"; an exhausted column yields "".
       /// </summary>
       public string FetchItem(int col) {
           string s = "";
           if(items[ col ].Length > 0) {
               s = items[ col ].Substring(0, 1);
               items[ col ] = items[ col ].Remove(0, 1);
           }

           return s;
       }
    #region AlchemyGame

       // Obtain the smoothed and rounded delta time value
       float lastTimestamp = 0f;
       float mDelta1 = 0f;
       float mDelta2 = 0f;

       /// <summary>
       /// Accumulates real elapsed time and returns it rounded to whole milliseconds, carrying the
       /// rounding error into the next call. For example, 0.0167 returns 0.017 and carries -0.0003.
       /// Because lastTimestamp starts at 0, the first call returns all the time since startup.
       /// </summary>
       float Tick () {
           float time = Time.realtimeSinceStartup;
           float delta = time - lastTimestamp;

           mDelta2 += Mathf.Max(0f, delta);

           mDelta1 = 0.001f * Mathf.Round(mDelta2 * 1000f);
           mDelta2 -= mDelta1;
           
           lastTimestamp = time;
           return (float)mDelta1;
       }

       /// <summary>
       /// If an element is still animating (canTouch is false), GameOver is not called here; the
       /// swap and generation callbacks report it once they see gameOver.
       /// </summary>
       public void OnEndGameTimer(object sender, EventArgs e) {
           this.gameOver = true;
           GUIAlchemyGameHandler.gameOverMode = GUIAlchemyGameHandler.GameOverMode.bytimer;

           if(canTouch)
               parentActivity.GameOver();
       }

       public void OnNoMoreChanges(object sender, EventArgs e) {
           this.gameOver = true;
           GUIAlchemyGameHandler.gameOverMode = GUIAlchemyGameHandler.GameOverMode.noMoves;

           parentActivity.GameOver();
       }

       
       #endregion
       #region move analize

       /// <summary>
       /// Records a move as the four coordinates written back to back and separated by ';'. For
       /// example, a swap of (2,3) with (2,4) appends "2324".
       /// </summary>
       public void AddItemWay(AlchemyElement e1,AlchemyElement e2){
           if(e1 == null || e2 == null) return;
           string s = e1.x.ToString() + e1.y.ToString() + e2.x.ToString() + e2.y.ToString();
           GUIAlchemyGameHandler.itemsWay += (( GUIAlchemyGameHandler.itemsWay == "" )?"":";") + s ;
       }
       #endregion
    }
