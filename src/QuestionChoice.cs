/*
 * Holds a choice question row whose selections column is a JSON array of QuestionSelection
 * objects. GetSelections parses it and, for dynamic questions, shuffles and relabels the options
 * once. It stores the label mapping in QuestionManager, so later calls and the answer HTML in
 * Question reuse the same layout.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using SimpleJSON;
using System.Linq;

public class QuestionChoice : ORMModel<QuestionChoice> {

	public QuestionChoice() {
	}
	[PrimaryKey]
	public int id{set;get;}
	public string title{set;get;}
	[MaxLength(255)]
	public string content{set;get;}
	[MaxLength(255)]
	public string selections{set;get;}
	public string answers{set;get;}	
	[MaxLength(255)]
	public string explanation{set;get;}
	public string hint{set;get;}
	public bool is_dynamic{set;get;}

	public List<QuestionSelection> GetSelections() {
		List<QuestionSelection> selectionsArr = new List<QuestionSelection>();

		// A parse failure is logged and the method continues with an empty list.
		try {
			QuestionSelection[] selections = JsonReader.Deserialize <QuestionSelection[]> (this.selections);
			foreach (QuestionSelection selection in selections) {
				selectionsArr.Add(selection);
			}
		}
		catch(Exception e) {
			Debug.LogError(e.ToString());
		}

		/*
		 * Process the sequence/dynamic question  
		 **/ 
		Dictionary<string, string> order = QuestionManager.Instance.GetCachedOrder();	

		if (this.is_dynamic && order == null) {
			// Shuffles and relabels only when no order is cached; a cached order is applied below,
			// so repeated calls for the same question keep one layout.
			if (order == null) {
				order = new Dictionary<string, string>();
				selectionsArr = CommonUtil.ShuffleList<QuestionSelection>(selectionsArr);
			
				int firstPos = 0;
				bool isNumberQ = Int32.TryParse(selectionsArr[0].position, out firstPos);
				// Labels start at 1 when the first position parses as a number, and otherwise at
				// 65, the character code for A.
				int i = (isNumberQ) ? 1 : 65;

				for (int _i = 0; _i < selectionsArr.Count; _i++) {  
					var newPos = (isNumberQ) ? i.ToString() : Convert.ToChar(i).ToString();

					// Example: labels A, B, C shuffled to C, A, B are relabeled A, B, C, and the
					// map stores A to C, B to A and C to B.
					order.Add(newPos, selectionsArr[_i].position);
					selectionsArr[_i].position = newPos;
					i++;
				}
				QuestionManager.Instance.SetCachedOrder(order);
			}
		}
		else {
			// not dynamic, or already shuffled: relabel by the cached order  
			if (order != null) {
				for (int i = 0; i < selectionsArr.Count; i++) {
					// Each original label is replaced by the shown label mapped to it.
					var kvp = order.FirstOrDefault (c => c.Value == selectionsArr [i].position);
					selectionsArr[i].position = kvp.Key;
				}
			}
		}
		// Sorting is by label string, so numbered labels order as text; for example, 10 comes
		// before 2.
		return selectionsArr.OrderBy(s=> s.position).ToList();
	}



	public static QuestionChoice NewFromExplanation(JSONNode jsonData) {
		QuestionChoice theNewOne = new QuestionChoice ();
		// Unlike the other NewFromExplanation methods, this one reads every field from the top
		// level of jsonData.
		theNewOne.id = Convert.ToInt32((string) jsonData ["id"]);
		theNewOne.answers = jsonData ["answers"];
		theNewOne.content = jsonData ["content"];
		theNewOne.selections = jsonData ["selections"];
		theNewOne.explanation = jsonData ["explanation"];
		return theNewOne;
	}
}
