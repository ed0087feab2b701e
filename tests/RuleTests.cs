/*
 * Checks ItemManager's counting and banking, and DataManager's saving and ordering of high scores,
 * by calling them directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>ItemManager's and DataManager's rules, which need no frames.</summary>
public class RuleTests : EngineTest {

	[Fact]
	public void ItemManagerCountsBanksAndTakesDamageOnlyFromEightUp () {
		ItemManager items	= new ItemManager ();
		for ( int i = 0; i < 7; i++ )
			items.incrementElement ( i % 4 );
		// Seven increments over i % 4 give two each to slots 0 to 2 and one to slot 3.
		Assert.Equal ( new[] { 2, 2, 2, 1 }, items.getCounts () );
		Assert.Equal ( 7, items.getTotalElements () );
		Assert.False ( items.takeDamage () );
		items.incrementElement ( 3 );
		// The eighth element is the first that lets takeDamage return true.
		Assert.True ( items.takeDamage () );

		items.bankScore ();
		Assert.Equal ( 0, items.getTotalElements () );
		// The static score keeps the run's totals for the kill screen.
		Assert.Equal ( new[] { 2, 2, 2, 2 }, ItemManager.score );
	}

	[Fact]
	public void DataManagerSavesNonZeroScoresAndListsThemHighestFirst () {
		DataManager dtm	= Make ( "Data", typeof ( DataManager ) ).GetComponent<DataManager> ();
		dtm.Start ();
		dtm.saveScores ( "player", 3 );
		dtm.saveScores ( "player", 0 );
		dtm.saveScores ( "player", 9 );
		// The zero score is skipped, so only 2 are counted.
		Assert.Equal ( 2, PlayerPrefs.GetInt ( "highScores" ) );

		DataManager later	= Make ( "Data", typeof ( DataManager ) ).GetComponent<DataManager> ();
		later.Start ();
		List<KeyValuePair<string, int>> list	= later.buildScoreList ();
		Assert.Equal ( new[] { 9, 3 }, list.ConvertAll ( p => p.Value ) );
		// A fresh instance reads the saved scores back, highest first. The 9 was the second one
		// saved, so its key is "player2".
		Assert.Equal ( "player2", list[0].Key );
	}
}
