/*
 * Writes a fixed set of puzzle progress values into PlayerPrefs. setup_puzzle_board_data stores
 * four counters and a piece count for each board and slot, and setup_puzzle_item_data stores five
 * puzzle item records (board, piece number, position and rotation) plus their total. Neither
 * method reads anything back, so calling one again rewrites the same keys with the same values.
 */
using UnityEngine;

public static class LegacySaveData
{
	public static void setup_puzzle_board_data()
	{
		PlayerPrefs.SetInt("No_Puzzle_Requirements",1);
		PlayerPrefs.SetInt("puzzle_spawn_counter",2);
		PlayerPrefs.SetInt("Ride_Puzzle_spawn_counter",3);
		PlayerPrefs.SetInt("Ride_Puzzle_spawn_counter_limit",20);
		
		// Keys take the form "Puzzle_<board>_<slot>". board_idx advances once before each later
		// block, so board 0 gets three slots, boards 1 through 5 get ten slots each, and board 6
		// gets two slots.
		int board_idx = 0;
		// first board
		int num_pieces = 5;
		board_idx = 0;
		// This loop writes "Puzzle_0_0" to "Puzzle_0_2", each set to 5.
		for (int idx = 0; idx < 3; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		// subsequents
		board_idx++;
		num_pieces = 1;
		// This and the next four identical blocks each store 1 in slots 0 to 9 of their board; for
		// example, "Puzzle_3_9" is set to 1.
		for (int idx = 0; idx < 10; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		board_idx++;
		num_pieces = 1;
		for (int idx = 0; idx < 10; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		board_idx++;
		num_pieces = 1;
		for (int idx = 0; idx < 10; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		board_idx++;
		num_pieces = 1;
		for (int idx = 0; idx < 10; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		board_idx++;
		num_pieces = 1;
		for (int idx = 0; idx < 10; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
		// ride style puzzle
		board_idx++;
		num_pieces = 5;
		// board_idx is 6 here, so "Puzzle_6_0" and "Puzzle_6_1" are each set to 5.
		for (int idx = 0; idx < 2; idx++)
		{
			PlayerPrefs.SetInt("Puzzle_"+board_idx.ToString()+"_"+idx.ToString(),num_pieces);
		}
	}
	
	public static void setup_puzzle_item_data()
	{
		string keybase = null;
		int idx = 0;
		int saved_pieces = 0;
		// The first record uses the bare "s_puzzle" prefix. The later four use "s_puzzle[1]" to
		// "s_puzzle[4]", built by pre-incrementing idx.
		keybase = "s_puzzle";
		PlayerPrefs.SetInt(keybase+"_board",1);
		// saved_pieces post-increments, so the five records store piece numbers 0 through 4 in
		// order.
		PlayerPrefs.SetInt(keybase+"_piece",saved_pieces++);
		PlayerPrefs.SetFloat(keybase+"_pos_x",-0.5799734f);
		PlayerPrefs.SetFloat(keybase+"_pos_y",1.0f);
		PlayerPrefs.SetFloat(keybase+"_pos_z",-0.5538561f);
		PlayerPrefs.SetFloat(keybase+"_angle_x",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_y",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_z",0.0f);
		
		keybase = "s_puzzle["+(++idx).ToString()+"]";
		PlayerPrefs.SetInt(keybase+"_board",1);
		PlayerPrefs.SetInt(keybase+"_piece",saved_pieces++);
		PlayerPrefs.SetFloat(keybase+"_pos_x",0.05968738f);
		PlayerPrefs.SetFloat(keybase+"_pos_y",1.0f);
		PlayerPrefs.SetFloat(keybase+"_pos_z",-1.201786f);
		PlayerPrefs.SetFloat(keybase+"_angle_x",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_y",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_z",0.0f);
		
		keybase = "s_puzzle["+(++idx).ToString()+"]";
		PlayerPrefs.SetInt(keybase+"_board",1);
		PlayerPrefs.SetInt(keybase+"_piece",saved_pieces++);
		PlayerPrefs.SetFloat(keybase+"_pos_x",0.6223463f);
		PlayerPrefs.SetFloat(keybase+"_pos_y",1.0f);
		PlayerPrefs.SetFloat(keybase+"_pos_z",-0.6504974f);
		PlayerPrefs.SetFloat(keybase+"_angle_x",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_y",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_z",0.0f);
		
		keybase = "s_puzzle["+(++idx).ToString()+"]";
		PlayerPrefs.SetInt(keybase+"_board",1);
		PlayerPrefs.SetInt(keybase+"_piece",saved_pieces++);
		PlayerPrefs.SetFloat(keybase+"_pos_x",-0.5752217f);
		PlayerPrefs.SetFloat(keybase+"_pos_y",1.0f);
		PlayerPrefs.SetFloat(keybase+"_pos_z",-1.981982f);
		PlayerPrefs.SetFloat(keybase+"_angle_x",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_y",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_z",0.0f);
		
		keybase = "s_puzzle["+(++idx).ToString()+"]";
		PlayerPrefs.SetInt(keybase+"_board",1);
		PlayerPrefs.SetInt(keybase+"_piece",saved_pieces++);
		PlayerPrefs.SetFloat(keybase+"_pos_x",0.6223463f);
		PlayerPrefs.SetFloat(keybase+"_pos_y",1.0f);
		PlayerPrefs.SetFloat(keybase+"_pos_z",-1.941414f);
		PlayerPrefs.SetFloat(keybase+"_angle_x",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_y",0.0f);
		PlayerPrefs.SetFloat(keybase+"_angle_z",0.0f);

		// idx is 4 after the last record, so the pre-increment stores 5, which is the number of
		// records written.
		int total_saved = ++idx;
		PlayerPrefs.SetInt("puzzles_saved",total_saved);
	}
}
