/*
 * Plain class that tracks four element counts. incrementElement bumps both an Element and the
 * static score array, bankScore moves the current counts into bank and zeroes them, and getCounts
 * returns a copy of the current counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager {
	List<Element> elements;
	int[] bank = new int[4];
	int minimumElements = 8;
	int damagerPerHit = 2;
	float percentagePerHit = 10;

	public static int[] score;


	public ItemManager(){
		// score is static and is replaced by each new ItemManager, so it reflects only the latest
		// instance.
		score = new int[4];
		elements =  new List<Element>();

		elements.Add(new Element(0,"water"));
		elements.Add(new Element(0,"earth"));
		elements.Add(new Element(0,"air"));
		elements.Add(new Element(0,"fire"));
	}

	public Element getElementsCollected(int index){
		return elements[index];
	}

	public void incrementElement (int index)
	{
		elements[index].incrementByOne();
		score[index]++;
	}

	public int getTotalElements(){

		int total = 0;
		for (int i = 0 ; i < elements.Count ; i++) 
		{
			total += elements[i].Number;
		}

		return total;
	}

	public void bankScore(){
		
		for (int i = 0; i < elements.Count; i++) 
		{
			// bank keeps accumulating across calls, while score is left untouched.
			bank[i] += elements[i].Number;
			elements[i].Number = 0;
		}
	}

	public bool takeDamage(){

		// Returns true when the total held is at least minimumElements; for example, counts 3, 2,
		// 2, 1 add up to 8. Below that it returns false. No count is changed here.
		if (getTotalElements()>=minimumElements) {
			List<int> possible = new List<int>();
			for (int i = 0 ; i < elements.Count ; i++) 
			{
				if(elements[i].Number>0){
					possible.Add(i);
				}
			}
		}
		else{
			return false;
		}

		return true;
	}

	public int[] getCounts(){
		int[] counts = new int[4];

		for (int i = 0; i < elements.Count; i++) 
		{
			counts[i] = elements[i].Number;
		}
		return counts;
	}

	public class Element{
		int number;
		string elem;

		public Element(int number, string elemType){
			this.number = number;
			elem = elemType;
		}

		//GETTERS AND SETTERS
		public int Number
		{
			get{return number;}
			set{number = value;}
		}
		public string Elem
		{
			get{return elem;}
			set{elem = value;}
		}

		public void incrementByOne(){
			number ++;
		}
	}
}
