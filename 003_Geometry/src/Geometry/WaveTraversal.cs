/*
 * Assigns integer wave levels to the nodes and the links (Rope leaf entries) of a flat NetBase
 * list by walking breadth-first out from starting nodes, and sets each link's Orientation
 * according to which end the walk entered from. A wave of -1 means not yet visited, and every walk
 * skips links that already have a wave, so each link is crossed at most once per pass. Nodes are
 * looked up by NetId, so several node objects that share one NetId act as one junction. Callers
 * clear state with ResetNetState, mark starting nodes, then run one of the propagation methods;
 * every lookup is a linear scan of the list.
 */
using System;
using System.Collections.Generic;

using ValviVan.Net.NetObjects;

namespace Geometry
{
	public sealed class WaveTraversal
	{
		
		public WaveTraversal() {}
		/// <summary>
		/// Puts every net back to its unvisited, undrawn state. Because Marked is cleared too, no
		/// node counts as a generator until something marks it again.
		/// </summary>
		public void ResetNetState(List<ValviVan.Net.NetObjects.NetBase> nets)
		{
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				net.Marked = false;
				net.Wave = -1;				
				net.TypeDraw = LightningScene.DrawType.Normal;
				net.IsColorBase = true;
				net.TickGenerator = false;
			}
		}
		
		
		
		
		/// <summary>
		/// Each marked node still at -1 becomes a tick generator and floods out from its NetId,
		/// starting at level 0. A marked node that an earlier generator already reached has a wave
		/// by then and is skipped. Example: with connected generators G1 then G2, G1's flood gives
		/// G2 a wave, so G2 keeps TickGenerator false.
		/// </summary>
		public void PropagateFromGenerators(List<ValviVan.Net.NetObjects.NetBase> nets, int maxSteps, Rope.Direction direction)
		{			
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				net.Wave = -1;
			}
			
			
			foreach(ValviVan.Net.NetObjects.NetBase generator in nets)
			{
				if(generator.NetType == ValviVan.Net.NetObjects.NetBase.NodeType.Node)
				{
					if(!generator.Marked) continue;
					if(generator.Wave != -1) continue;
					
					generator.TickGenerator = true;
					
					PropagateFromNode(nets, ((ValviVan.Net.NetObjects.NetNode)generator).NetId, 0, maxSteps, direction);
				}
			}
		}
		
		
		
		
		
		/// <summary>
		/// Gives each unvisited link at any node with this NetId the given wave, stamps both ends
		/// with it, and returns the far ends' NetIds, or null when nothing new was reached.
		/// </summary>
		private List<string> MarkLinksFromNode(List<ValviVan.Net.NetObjects.NetBase> nets, string netId, int wave, Rope.Direction direction)
		{
			List<string> nextIds = new List<string>();
			
			Rope[] links = FindLinksByNodeId(nets, netId);
			
			if(links != null)
			{
				foreach(Rope link in links)
				{
					// A link that already has a wave was crossed earlier, which keeps the flood
					// from going back and from looping around cycles.
					if(link.Wave >= 0) continue;
					
					link.Wave = wave;
					link.NodeA.Wave = wave;
					link.NodeB.Wave = wave;
					link.Orientation = direction;
					
					
					ValviVan.Net.NetObjects.NetNode other = link.NodeA;
					
					if(link.NodeA.NetId.Equals(netId)) 
					{
						other = link.NodeB;
						
						link.Orientation = Rope.NormalizeDirection(direction);
					}
					
						
					other.Wave = wave;
					
					
					// A far end reached by several links is added once per link; the repeated
					// copies find all their links visited on the next step and add nothing.
					nextIds.Add(other.NetId);
				}
				
				
				if(nextIds.Count > 0) 
				{
					return nextIds;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// currentIds is the frontier and nextIds collects what this level reaches; they swap and
		/// the wave grows by one per step. On chain A-B-C with maxSteps 5: step 0 gives A-B wave 0,
		/// step 1 gives B-C wave 1 and overwrites B to 1, step 2 finds nothing and breaks. A
		/// maxSteps of 0 or less marks nothing.
		/// </summary>
		private void PropagateFromNode(List<ValviVan.Net.NetObjects.NetBase> nets, string netId, int wave, int maxSteps, Rope.Direction direction)
		{
			List<string> nextIds = new List<string>();
			List<string> currentIds = new List<string>();
			
			currentIds.Add(netId);
			
			for(int step = 0; step < maxSteps; step++)
			{
				foreach(string currentId in currentIds)
				{
					var found = MarkLinksFromNode(nets, currentId, wave, direction);
					
					if(found != null)
					{
						nextIds.AddRange(found);
					}
				}
				

				if(nextIds.Count == 0) 
				{
					break;
				}
				
				
				currentIds.Clear();
				
				currentIds.AddRange(nextIds);
				
				nextIds.Clear();
				
				wave++;
			}			
		}
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Walks outward from node for at most the number of cycles, without clearing earlier waves
		/// first. Each current node takes the current wave, and so do its unvisited links and their
		/// far ends; copies of the far end's NetId still at -1 are queued for the next level.
		/// Example from wave 3 on A-B-C: A=3, A-B=3, B queued; next cycle B=4, B-C=4, C=4, then the
		/// loop ends.
		/// </summary>
		public void AssignWavesFrom(List<ValviVan.Net.NetObjects.NetBase> nets, ValviVan.Net.NetObjects.NetNode node, int wave, Rope.Direction direction)
		{
			if(node == null) return;
			
							
			List<ValviVan.Net.NetObjects.NetNode> currentNodes = new List<ValviVan.Net.NetObjects.NetNode>();
			
			
			currentNodes.Add(node);
			
			
			List<ValviVan.Net.NetObjects.NetNode> nextNodes = new List<ValviVan.Net.NetObjects.NetNode>();
			

			
						
			int cycles = 2;//number of cyles, more cycle - more grid levels  (level paint in "Wave" parametr)
	
			
			for(int cycle = 0; cycle < cycles;cycle++)
			{	
				foreach(ValviVan.Net.NetObjects.NetNode current in currentNodes)
				{		
					current.Wave = wave;
					
					Rope[] links = FindLinksByNodeId(nets, current.NetId);
											
					if(links.Length > 0)
					{
						foreach(Rope link in links)
						{	
							if(link.Wave >= 0) continue;

							
							link.Wave = wave;
							
							
							ValviVan.Net.NetObjects.NetNode other = link.NodeA;
							
							if(link.NodeA.Equals(current))
							{
								other = link.NodeB;
							}
							
							
							ValviVan.Net.NetObjects.NetNode[] sameIdNodes = FindNodesById(nets, other.NetId);
							
							
							if(sameIdNodes != null)
							{
								foreach(ValviVan.Net.NetObjects.NetNode sameIdNode in sameIdNodes)
								{
									// A copy of the neighbour's id is queued only while still at
									// -1, so the neighbour's wave is set only after this check.
									if(sameIdNode.Wave >= 0) continue;
									
									
									nextNodes.Add(sameIdNode);
								}
							}
							
							
							other.Wave = wave;
						}
					}
				}
			
						
				
				wave++;
				
				if(nextNodes.Count > 0) 
				{
					currentNodes.Clear();
					
					currentNodes.AddRange(nextNodes);
					
					nextNodes.Clear();
				}
				else
				{
					break;
				}
			}
		}
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Returns null rather than an empty array when no node matches, so callers must check for
		/// null. Entries that are not nodes are ignored, and each node's NetId must be non-null
		/// because Equals is called on it.
		/// </summary>
		public static ValviVan.Net.NetObjects.NetNode[] FindNodesById(List<ValviVan.Net.NetObjects.NetBase> nets, string netId)
		{
			List<ValviVan.Net.NetObjects.NetNode> result = new List<ValviVan.Net.NetObjects.NetNode>();
			
			
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				if(net.NetType == ValviVan.Net.NetObjects.NetBase.NodeType.Node)
				{
					ValviVan.Net.NetObjects.NetNode node = (ValviVan.Net.NetObjects.NetNode)net;
					
					if(!node.NetId.Equals(netId))
					{
						continue;
					}
					
					
					result.Add(node);
				}
			}
			
			
			if(result.Count > 0)
			{
				return result.ToArray();
			}
			
			return null;
		}
		
		
		
		
		/// <summary>
		/// Marked nodes are the roots at level 0 and every other net is cleared to -1. Levels then
		/// run 0, 1, 2, … until one reaches no new node, which must happen because each node can be
		/// newly reached only once.
		/// </summary>
		public void ComputeWaves(List<ValviVan.Net.NetObjects.NetBase> nets, Rope.Direction direction)
		{
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				if(net.NetType == ValviVan.Net.NetObjects.NetBase.NodeType.Node && net.Marked)
				{
					net.Wave = 0;
					continue;
				}
				
				
				net.Wave = -1;
			}
	
			
			for(int level = 0; true; level++)
			{
				if(ProcessWaveLevel(nets, level, direction)) continue;

				break;
			}
		}
		
		
		
		
		
		/// <summary>
		/// Nodes given wave+1 during this pass don't equal the level, so they wait for the next
		/// call.
		/// </summary>
		public bool ProcessWaveLevel(List<ValviVan.Net.NetObjects.NetBase> nets, int wave, Rope.Direction direction)
		{
			bool expanded = false;
			
			
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				if(net.NetType != ValviVan.Net.NetObjects.NetBase.NodeType.Node)
				{	
					continue;
				}
				
				
				if(net.Wave != wave)
				{
					continue;
				}
				

				if(ExpandFromNode(nets, (ValviVan.Net.NetObjects.NetNode)net, wave, direction))
				{
					expanded = true;
				}
			}
			
			return expanded;
		}
		
		
		
		/// <summary>
		/// Takes each unvisited link at node's NetId, gives it wave, and orients it: direction when
		/// node is NodeA, NormalizeDirection(direction) otherwise. The far end rises to wave+1 only
		/// if it had no wave, and only that counts as expansion.
		/// </summary>
		public bool ExpandFromNode(List<ValviVan.Net.NetObjects.NetBase> nets, ValviVan.Net.NetObjects.NetNode node, int wave, Rope.Direction direction)
		{
			bool expanded = false;
			
			Rope[] links = FindLinksByNodeId(nets, node.NetId);
			
			if(links.Length > 0)
			{
				foreach(Rope link in links)
				{
					if(link.Wave >= 0) continue;
											
					
					link.Wave = wave;
					
					
					ValviVan.Net.NetObjects.NetNode other = null;
					
					if(link.NodeA.Equals(node))
					{
						link.Orientation = direction;
						
						other = link.NodeB;
					}
					else
					{
						link.Orientation = Rope.NormalizeDirection(direction);
						
						other = link.NodeA;
					}
					
					if(other.Wave < 0)
					{
						other.Wave = wave + 1;
						
						expanded = true;
					}
					
					
					if(other == null) continue;
					

					ValviVan.Net.NetObjects.NetNode[] sameIdNodes = FindNodesById(nets, other.NetId);
					
					
					if(sameIdNodes != null)
					{
						foreach(ValviVan.Net.NetObjects.NetNode sameIdNode in sameIdNodes)
						{							 
							// Every node sharing the far end's NetId is set to wave+1 whatever
							// wave it held.
							sameIdNode.Wave = wave + 1;
						}
					}
				}
			}
			
			return expanded;
		}
		
		
		
		
		
		
		
		
		
		
		
		
		// grid level current
		public void ComputeWaveFromNode(List<ValviVan.Net.NetObjects.NetBase> nets, ValviVan.Net.NetObjects.NetNode node, int wave, Rope.Direction direction)
		{
			//remove wave
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				//start node
				if(net.NetType == ValviVan.Net.NetObjects.NetBase.NodeType.Node && net == node)
				{
					// Only the given node is a root, at the given wave, where the levels start.
					net.Wave = wave;
					continue;
				}
				
				
				//remove wave
				net.Wave = -1;
			}
			
			
			
			
			// Example from wave 2 on A-B-C rooted at A: level 2 sets B=3, level 3 sets C=4, level
			// 4 reaches nothing and the loop stops.
			while(ProcessWaveLevel(nets, wave, direction))
			{
				wave++;
			};
		}
		
		
		
		
		
		//get link from node
		public Rope[] GetIncomingLinks(List<ValviVan.Net.NetObjects.NetBase> nets, ValviVan.Net.NetObjects.NetNode node)
		{
			// A link counts when either end equals node by Equals, so the result holds links on
			// both sides; it is an empty array, never null, when none match.
			List<Rope> result = new List<Rope>();
			
			
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				//check type
				if(net.NetType != ValviVan.Net.NetObjects.NetBase.NodeType.Leaf)
				{
					continue;
				}
				
				
				
				//get link
				var link = (Rope)net;
				
				
				//check if link is from node
				if(!link.NodeA.Equals(node))
				{
					if(!link.NodeB.Equals(node))
					{
						continue;
					}
				}
				
				
				
				//check repeat
				var isNew = true;
				
				// Only the first link with a given Id is kept; the check rescans result, so the
				// cost grows with the square of the matches.
				foreach(Rope existing in result)
				{
					if(existing.Id == link.Id)
					{
						isNew = false;
						break;
					}
				}
				
				
				//add link
				if(isNew)
				{
					result.Add(link);
				}
			}
			
			
			
			return result.ToArray();
		}
		
		
		
		
		
		//get link from node
		public static Rope[] FindLinksByNodeId(List<ValviVan.Net.NetObjects.NetBase> nets, string nodeId)
		{
			// Matches ends by NetId rather than by object, so links touching any node copy with
			// that id are included. The result is never null, which lets callers read Length
			// directly.
			List<Rope> result = new List<Rope>();
			
			
			// Every Leaf entry must be a Rope, since it is cast directly.
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				//check type
				if(net.NetType != ValviVan.Net.NetObjects.NetBase.NodeType.Leaf)
				{
					continue;
				}
				
				
				
				//get link
				var link = (Rope)net;
				
				
				//check if link is from node
				if(!link.NodeA.NetId.Equals(nodeId))
				{
					if(!link.NodeB.NetId.Equals(nodeId))
					{
						continue;
					}
				}
				
				
				
				//check repeat
				var isNew = true;
				
				foreach(Rope existing in result)
				{
					if(existing.Id == link.Id)
					{
						isNew = false;
						break;
					}
				}
				
				
				//add link
				if(isNew)
				{
					result.Add(link);
				}
			}
			
			
			
			return result.ToArray();
		}
		
		
		

		//find node for id
		protected ValviVan.Net.NetObjects.NetNode FindNodeById(List<ValviVan.Net.NetObjects.NetBase> nets, string id)
		{
			// Matches on Id, not NetId, and stops at the first entry with that Id: if that entry
			// is not a NetNode the result is null even when a later entry is.
			foreach(ValviVan.Net.NetObjects.NetBase net in nets)
			{
				if(net.Id.Equals(id))
				{
					ValviVan.Net.NetObjects.NetNode candidate = net as ValviVan.Net.NetObjects.NetNode;
					
					if(candidate != null)
					{
						return candidate;
					} 
					else
					{
						return null;
					}
				}
			}
			
			
			return null;
		}
		

	}
}
