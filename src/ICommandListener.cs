/*
 * Contract for receivers of a named command with its string arguments.
 */
using UnityEngine;

public interface ICommandListener
{
	void CommandExecute(string command, string[] args);
}
