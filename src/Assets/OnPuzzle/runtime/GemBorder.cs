using UnityEngine;

public class GemBorder {
	
	//ID:  from top to bottom, left to right
	//    the 1st-36th are horizontal border between gem
	//    rest are vertical
	//border connect 2points
	
	public int id;
	public GemBorderPoint topLeftConnection;
	public GemBorderPoint bottomRightConnection;
	
	public GemBorder(int id){
		this.id=id;
	}
	
	/// <summary>
	/// Keeps the lower-id point in topLeftConnection and the higher one in bottomRightConnection.
	/// Each border is expected to get exactly two points.
	/// </summary>
	public void AddPoint(GemBorderPoint gemBorderPoint){
		if(topLeftConnection==null){
			topLeftConnection=gemBorderPoint;
		}
		else if(topLeftConnection.id<gemBorderPoint.id){
			bottomRightConnection=gemBorderPoint;
		}
		else{
			bottomRightConnection=topLeftConnection;
			topLeftConnection=gemBorderPoint;
		}
	}
	
	/// <summary>
	/// Returns the first border other than this one that shares an endpoint with this border and
	/// whose id appears in border. The topLeft point is searched first. Both connections must be
	/// set. gemBorderPoint is set to the shared point, and is left unchanged when null is returned.
	/// </summary>
	public GemBorder GetNeighbour(GemBorder[] border, ref GemBorderPoint gemBorderPoint){  //doesnt break this GemBorder
		for(int j=0; j<topLeftConnection.gemBorder.Length; j++){
			for(int i=0; i<border.Length; i++){
				if(topLeftConnection.gemBorder[j].id==border[i].id  && topLeftConnection.gemBorder[j].id!=id){
					gemBorderPoint=topLeftConnection;
					return topLeftConnection.gemBorder[j];
				}
			}
		}
		for(int j=0; j<bottomRightConnection.gemBorder.Length; j++){
			for(int i=0; i<border.Length; i++){
				if(bottomRightConnection.gemBorder[j].id==border[i].id && bottomRightConnection.gemBorder[j].id!=id){
					gemBorderPoint=bottomRightConnection;
					return bottomRightConnection.gemBorder[j];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Same search as GetNeighbour, but also skips any border whose id equals except.id.
	/// </summary>
	public GemBorder GetNeighbourExcept(GemBorder[] border, GemBorder except, ref GemBorderPoint gemBorderPoint){  //doesnt break this GemBorder
		for(int j=0; j<topLeftConnection.gemBorder.Length; j++){
			for(int i=0; i<border.Length; i++){
				if(topLeftConnection.gemBorder[j].id==border[i].id && border[i].id!=except.id && topLeftConnection.gemBorder[j].id!=id){
					gemBorderPoint=topLeftConnection;
					return topLeftConnection.gemBorder[j];
				}
			}
		}
		for(int j=0; j<bottomRightConnection.gemBorder.Length; j++){
			for(int i=0; i<border.Length; i++){
				if(bottomRightConnection.gemBorder[j].id==border[i].id && border[i].id!=except.id && bottomRightConnection.gemBorder[j].id!=id){
					gemBorderPoint=bottomRightConnection;
					return bottomRightConnection.gemBorder[j];
				}
			}
		}
		return null;
	}
}

public class GemWithBorder{
	
	public int id;
	
	public GemBorder topBorder;
	public GemBorder bottomBorder;
	public GemBorder leftBorder;
	public GemBorder rightBorder;
	
	public GemWithBorder(int id){
		this.id=id;
		//gem id on the top have the same number as the border. //bot gem has +6
		topBorder=Puzzle.gemBorder[id];
		bottomBorder=Puzzle.gemBorder[id+6];  //bottom have 6 ids advance
		
		// id/6 adds one per row because each row has 7 vertical borders for 6 gems. For example,
		// gem 7 (row 1, column 1) has top 7, bottom 13, left 36+7+1=44 and right 45.
		leftBorder=Puzzle.gemBorder[id+36+id/6];
		rightBorder=Puzzle.gemBorder[leftBorder.id+1];  //left bottom is x+, y+   and the left border is x=, y+
	}
}

public class GemBorderPoint{
	public int id;
	public Vector3 worldPos;
	
	public GemBorder[] gemBorder;
	
	public GemBorderPoint(int id, int[] borderPos){
		this.id=id;
		
		gemBorder=new GemBorder[borderPos.Length];
		
		for(int i=0; i<borderPos.Length; i++){
			gemBorder[i]=Puzzle.gemBorder[borderPos[i]];
			Puzzle.gemBorder[borderPos[i]].AddPoint(this);
		}
		
		// Points lie on a grid 7 wide, one more than the gems per row. For example, id 9 gives
		// x=2, y=1.
		int xPos=id%7;
		int yPos=id/7;
		
		
		worldPos=new Vector3(Puzzle.puzzleWorldWidth*xPos, -Puzzle.puzzleUpperPartWorldHeight-Puzzle.puzzleWorldWidth*yPos, 0);
	}
}
