/*
 * A chess piece moved either by the player dragging a white piece or by the game through
 * MoveToCellComputer. A drag shows the guide for the current mode and follows the mouse. On
 * release the piece goes to a guided cell, where Game judges the move, or back to its own cell.
 * Both paths end in MoveToCellAnimation, which slides the piece and, on arrival, removes a
 * captured piece, shows checks and restores play. The static flags isEaten, isChecked and
 * pieceEaten are set before that coroutine and read by it, so all pieces share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Piece : CellObject {


    public string piece;
    /// <summary>
    /// Set by MoveToCellComputer and cleared by the animation when the mover is within one step of
    /// the target, which is when the captured piece is removed.
    /// </summary>
    public static bool isEaten;
    public static bool isChecked;
    public static bool isInstructionsMate; //for Instructions agent
    public static GameObject pieceEaten;//piece that this piece ate
    public GameObject dragParticle;
    public GameObject dragParticleComputer;

    public static GameObject dragEffect; //green particle surronds a player's piece when it is dragged
    /// <summary>
    /// Each black move instantiates a new effect here and parents it to the moving piece.
    /// </summary>
    public static GameObject dragEffectComputer;

    /// <summary>
    /// True only between an accepted OnMouseDown and its OnMouseUp, so drags that began while input
    /// was blocked are ignored.
    /// </summary>
    public bool drag;
    /// <summary>
    /// Set while MoveToCellAnimation runs; OnMouseDown refuses to pick up a piece that is still
    /// moving.
    /// </summary>
    private bool isAnimated;

    void OnMouseUpAsButton()
    {
        // Tapping a black piece while the promotion panel is hidden shows a value particle at its
        // cell.
        if(this.color == "Black" && !GameButtons.instance.promotionPanel.activeSelf)
        {
            ParticleManager.particleManager.createValueParticle(this.piece, this.x, this.y);
        }
        
    }

    Vector3 GetMousePosition()
    {
        // Zeroing z keeps the dragged piece from taking the camera's depth.
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;
        return mousePosition;
    }

    void OnMouseDown()
    {
        // Every condition must hold: play active and unpaused, a white piece, promotion panel
        // hidden, no instructions and no running animation.
        if (Game.piecesActive && !Game.paused && color == "White" && !GameButtons.instance.promotionPanel.activeSelf && !Instructions.isActive && !isAnimated)
        {
            BlinkEnd();

            drag = true;
            if(Game.mode == "DarkMaze")
            {
                DarkBoard.Show();
            }
            // PlayChess and ArrangePieces build their own guides; all other modes use
            // Guide.CreateGuide.
            if (Game.mode == "PlayChess")
            {
                PlayChess.CreateGuide(this);
            }else if (Game.mode == "ArrangePieces")
            {
                ArrangePieces.CreateGuide(this);
            }else
            {
                Guide.CreateGuide(this, true);
            }

            // Order 4 draws the dragged piece above moving pieces at 3 and resting ones at 2.
            this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 4;
            Sounds.instance.Play(Sounds.instance.dragSound);
            // The drag effect is one shared object. It is replayed if it already belongs to this
            // piece; otherwise it is destroyed and recreated under this piece so it follows the
            // new drag.
            if(dragEffect == null)
            {
                dragEffect = Instantiate(dragParticle, this.transform.position, this.transform.rotation);
                dragEffect.transform.parent = this.transform;
            }else
            {
                if (dragEffect.transform.IsChildOf(this.transform))
                {  
                    dragEffect.GetComponent<ParticleSystem>().Play();
                }else
                {
                    Destroy(dragEffect);
                    dragEffect = Instantiate(dragParticle, this.transform.position, this.transform.rotation);
                    dragEffect.transform.parent = this.transform;
                }
            }
        }
        
    }

    void OnMouseDrag()
    {
        if(drag && Game.piecesActive && !Game.paused && color == "White")
        {
            transform.position = GetMousePosition(); 
        }
    }

    void OnMouseUp()
    {
        if(drag && Game.piecesActive && !Game.paused && color == "White")
        {
            drag = false;
            // Dropping on the piece's own cell counts as a click: it is recorded on the board and
            // the piece snaps back without starting a move.
            Vector2 cellPos = Board.GetCell(this.transform.position.x, this.transform.position.y);

            if(cellPos == new Vector2(x,y))
            {
                Board.instance.clickedCell = cellPos;
                Board.instance.isClickedCell = true;
                MoveToCell(x, y);
                dragEffect.GetComponent<ParticleSystem>().Stop();
            }
            else
            {
                Sounds.instance.Play(Sounds.instance.dropSound);
                // A move is tried only to an in-range cell that the guide marks; any other drop
                // slides home at speed 10 instead of 5.
                if (Board.InRange(cellPos.x) && Board.InRange(cellPos.y) && Guide.IsInGuide((int)cellPos.x, (int)cellPos.y))
                {
                    MoveToCellHuman((int)cellPos.x, (int)cellPos.y, 5f);
                }
                else
                {
                    MoveToCellHuman(x, y, 10f);
                    gameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
                }
            }
        }
    }

    public void MoveToCellHuman(int newX, int newY, float animationSpeed = 2.5f)
    {
        StartCoroutine(_MoveToCellHuman(newX, newY, animationSpeed));
    }

    /// <summary>
    /// Locks pieces and clears the guide before asking Game whether the move is right. A right move
    /// animates to the target and only then reports PieceMoved. A wrong one records a Mistake and
    /// slides back.
    /// </summary>
    IEnumerator _MoveToCellHuman(int newX, int newY, float animationSpeed = 2.5f)
    {
        Game.piecesActive = false;
        Guide.CleanGuide();
        if (dragEffect == null)
        {
            dragEffect = Instantiate(dragParticle, this.transform.position, this.transform.rotation);
            dragEffect.transform.parent = this.transform;
        }
        else
        {
            dragEffect.GetComponent<ParticleSystem>().Play();
        }
        if (x != newX || y != newY)
        {
            if (Game.instance.IsPieceMovedRight(this, newX, newY))
            {
                yield return StartCoroutine(MoveToCellAnimation(animationSpeed, newX, newY));
                Game.instance.PieceMoved(this, newX, newY);
            } else
            {
                Game.instance.Mistake();
                yield return StartCoroutine(MoveToCellAnimation(animationSpeed, x, y));
            }
        }
        else
        {
            yield return StartCoroutine(MoveToCellAnimation(animationSpeed, x, y));
        }
    }

    /// <summary>
    /// Capture detection reads boardArray before Board.MoveCellObject runs, while the target square
    /// still holds the piece to be taken.
    /// </summary>
    public void MoveToCellComputer(int newX, int newY, float animationSpeed = 0f, bool pausePieces = true)
    {
        isEaten = false;
        if(Board.boardArray[newX, newY] != null)
        {
            isEaten = true;
            pieceEaten = Board.boardArray[newX, newY];
        }
        // With en passant, the taken pawn is in the same column at newY + 1, and the flag is
        // consumed here.
        if(Game.isEnPassant)
        {
            isEaten = true;
            pieceEaten = Board.boardArray[newX, newY + 1];
            Game.isEnPassant = false;
        }
      
        if (Instructions.isActive)
        {
            PlayChess.Castling(this, x, y, newX, newY);
        }
        Board.MoveCellObject(this, newX, newY);

        isChecked = false;
        isInstructionsMate = false;
        // Check is tested after the board update. In instructions, check on the move where numMove
        // + 1 equals numMoves - 1 (numMove 3 of numMoves 5, say), with a mate or in PlayChess,
        // makes the animation call ExplodeAll for Black on arrival.
        if (Guide.IsCheck())
        {
            isChecked = true;
            if (Instructions.isActive && Instructions.numMove + 1 == Instructions.numMoves - 1)
            {
                if (Game.isMate || Game.mode == "PlayChess")
                {
                    isInstructionsMate = true;
                }
            }
        }

        // Black movers get a new dragParticleComputer effect; white computer moves reuse the
        // shared drag effect.
        if(color == "Black")
        {
            dragEffectComputer = Instantiate(dragParticleComputer, this.transform.position, this.transform.rotation);
            dragEffectComputer.transform.parent = this.transform;
        }else
        {
            if(dragEffect == null)
            {
                dragEffect = Instantiate(dragParticle, this.transform.position, this.transform.rotation);
                dragEffect.transform.parent = this.transform;
            }
            else
            {
                dragEffect.GetComponent<ParticleSystem>().Play();
            }
        }

        // A speed of 0 selects Globals.computerPieceAnimationSpeed.
        if(animationSpeed == 0)
        {
            animationSpeed = Globals.computerPieceAnimationSpeed;
        }
        StartCoroutine(MoveToCellAnimation(animationSpeed, newX, newY, pausePieces));
    }

    /// <summary>
    /// Moves speed world units per second toward the target. Each pending capture, check or mate
    /// effect fires in the frame where the remaining distance is within one step, and only once,
    /// because its flag is then cleared.
    /// </summary>
    IEnumerator MoveToCellAnimation(float speed, int newX, int newY, bool pausePieces = true)
    {
        isAnimated = true;
        // With pausePieces false, the player can keep moving pieces while this one animates.
        if (pausePieces)
        {
            Game.piecesActive = false;
        }
        Vector3 animPos = Board.GetCellPosition(newX, newY);


        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 3;

        while(this.transform.position != animPos)
        {
            float step = speed * Time.deltaTime; // calculate distance to move

            this.transform.position = Vector3.MoveTowards(this.transform.position, animPos, step);
            
            if(isEaten)
            {
                if (Vector3.Distance(this.transform.position, animPos) <= step)  //if close enough then piece destroys himself and make sound
                {
                    isEaten = false;
                    CellObject eat = pieceEaten.GetComponent<CellObject>();
                    ParticleManager.particleManager.CreateTakePieceParticle(eat.x, eat.y);//parentCoroutine : "1 : Call disregarded: class UnityEngine.GameObject has been destroyed but scripting system didn't receive callback" happens if we call eat.RemoveThis() first
                    eat.RemoveThis();
                    if (!Instructions.isActive && Game.mode == "PlayChess")
                    {
                        PieceAndMonster.instance.AnimateMonster();
                    }
                }
            }
            if(Instructions.isActive)
            {
                // In instructions, a pawn whose y is 0 is promoted to Game.pieceToPromote; this is
                // tested on every frame of the slide.
                if(this.piece == "Pawn")
                {
                    if (this.y == 0)
                    {
                        PlayChess.PromotePiece(this, Game.pieceToPromote);
                    }
                }
            }
            if (isChecked) 
            {
                if(Vector3.Distance(this.transform.position, animPos) <= step)
                {
                    isChecked = false;
                    // Guide.GetCheck's list goes to CreateChecks, with the extra true argument
                    // only in HitAllTargets.
                    if (Guide.GetCheck().Count > 0)
                    {
                        List<int[]> checkedPieces = Guide.GetCheck();
                        if (Game.mode == "HitAllTargets")
                        {
                            ParticleManager.particleManager.CreateChecks(checkedPieces, true);
                        }else
                        {
                            ParticleManager.particleManager.CreateChecks(checkedPieces);
                        }
                    }
                }
            }

            if (isInstructionsMate)
            {
                if (Vector3.Distance(this.transform.position, animPos) <= step)
                {
                    isInstructionsMate = false;
                    if (Instructions.isActive)
                    {
                        Board.instance.ExplodeAll("Black");
                    }
                }
            }
    
            yield return null;
        }

        // On arrival both effects stop; a black mover's computer effect stays parented to it.
        if(dragEffect != null)
        {
            dragEffect.GetComponent<ParticleSystem>().Stop();
        }
        if(color == "Black")
        {
            dragEffectComputer.GetComponent<ParticleSystem>().Stop();
        }
       
        if (pausePieces)
        {
            Game.piecesActive = true;
        }
        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
        isAnimated = false;
        // When black's reply finishes in Puzzles or TimeTrial outside instructions,
        // Puzzles.PieceMovedRightFinish completes the step.
        if (Game.mode == "Puzzles" || Game.mode == "TimeTrial")
        {
            if(color == "Black" && !Instructions.isActive)
            {
                Puzzles.PieceMovedRightFinish();
            }
        }
       
    }

    public void ChangePiece(string newPiece)
    {
        piece = newPiece;
        ChangeSprite();
    }
    
    public override void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites.GetPiece(color, piece);
    }

    /// <summary>
    /// Schedules BlinkEnd after time seconds; picking the piece up ends the blink early.
    /// </summary>
    internal void Blink(float time = 1)
    {
        gameObject.GetComponent<Animator>().SetBool("isBlink", true);
        Invoke("BlinkEnd", time);
    }

    internal void BlinkEnd()
    {
        gameObject.GetComponent<Animator>().SetBool("isBlink", false);
    }
}
