/*
 * In battle, the move and attack steps take an Action callback, while idle and damage steps do
 * not.
 */
using System;
using Ixberex;
using SydaTia.Game;

public interface IBattleBehavior
{
	void DoIdleProcess ();
	void DoMoveToBattleProcess(Action callback);
	void DoMoveToIdleProcess (Action callback);
	void DoAtkProcess (Action callback);
	void ApplyDamage(int damage);
}
