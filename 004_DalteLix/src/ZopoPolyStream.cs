/*
 * Polygon zone that streams the content named after its gameObject while crawlers are inside.
 * Membership is decided by whether a crawler's pivot overlaps the polygon. The first entry arms a
 * stream timer and the last exit arms an unstream timer. updateStream counts these down with
 * Time.deltaTime and calls MiomesStreamer, so it must run every frame. updateDelayed drops
 * crawlers that left or stopped crawling and hands moving crawlers to overlapping neighbour zones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ZopoPolyStream : TiniesAtom{
	/// <summary>
	/// Streams after 1 second but unstreams only after 5, so a brief exit and return keeps content
	/// loaded.
	/// </summary>
	const float streamDelay = 1f
		, unstreamDelay = 5f;
	public struct TempoTimer{
		public float timer;
		public void prime(float delay){
			this.timer = delay;
		}
		public bool primed{
			get{
				// Primed only while the timer is above zero, so priming with 0 arms nothing.
				return timer>0;
			}
		}
		public bool updateTime(){
			float start = timer;
			timer -= Time.deltaTime;
			// Fires only on the tick that crosses from positive to zero or below. With 0.02 left
			// and a delta of 0.016 it holds 0.004 and does not fire, then the next tick fires and
			// resets to 0.
			bool fire = start>0	&& timer<=0;
			if(fire){
				unprime();
			}
			return fire;
		}
		public void unprime(){
			timer = 0;
		}
	}


	public PolygonCollider2D poly;
	public ZopoPolyStream[] neighbours;

	[Header("debug")]
	TempoTimer tempoAlive, tempoUnalive;
	bool alive;
	public List<iStreamCrawler> localCrawlers = new List<iStreamCrawler>();
	public bool HasCrawlers{
		get{
			return localCrawlers.Count > 0;
		}
	}
	public string destination{
		get{
			return base.name;
		}
	}
	InfoConnector _conn;
	InfoConnector Conn{
		get{
			// Built lazily once, with its signature set from the gameObject name.
			if(_conn==null){
				_conn = new InfoConnector();
				_conn.setupMiomeSignature(destination);
			}
			return _conn;
		}
	}
	public bool contains(iStreamCrawler c){
		return localCrawlers.Contains(c);
	}
	public Vector2[] getPolyPoints(){
		// Points are offset by the transform position only, without applying rotation or scale.
		Vector2[] pts = poly.points;
		for(int i=0; i<pts.Length; ++i){
			Vector2 pt = pts[i];
			pt += (Vector2)poly.transform.position;
			pts[i] = pt;
		}
		return pts;
	}
	/// <summary>
	/// on a master poly stream, inject the entry/exit of crawlers, and starts
	/// to construct cross-stream smoothing.
	/// </summary>
	public void solvePolyGroupOverlap(List<iStreamCrawler> managerCrawlers, bool noDelay = false){
		
		// Membership is rebuilt from the manager's list. A zone left without crawlers arms its
		// unstream timer.
		localCrawlers.Clear();
		foreach(var c in managerCrawlers){
			if(overlap(c.getCrawlerPivot())){
				onEnter(c, noDelay);
			}
		}
		// If no crawler overlapped, alive turns false here and the unstream timer is armed.
		checkAliveState();
	}
	public bool overlap(Transform pivot){
		if(poly == null){
			return false;
		}
		if(pivot == null ){
			return false;
		}
		return poly.OverlapPoint(pivot.position);
	}
	public void unsub(iStreamCrawler crawler){
		this.onExit(crawler);
	}
	
	void checkAliveState(bool noDelay = false){
		bool has = localCrawlers.Count>0;
		// Timers change only on a transition. Arming one timer unprimes the other, so the two are
		// never primed together.
		if(has != this.alive){
			this.alive = has;
			if(alive){
				// noDelay uses 0.001 rather than 0, because a zero timer reads as unprimed and
				// would never fire.
				tempoAlive.prime(noDelay? 0.001f : streamDelay);
				tempoUnalive.unprime();
			}else{
				tempoUnalive.prime(unstreamDelay);
				tempoAlive.unprime();
			}
		}
	}
	void onEnter(iStreamCrawler crawler, bool noDelay = false){
		
		// A repeated entry is ignored, so timers and callbacks run once per crawler stay.
		if(localCrawlers.Contains(crawler)){
			return;
		}
		localCrawlers.Add(crawler);
		checkAliveState(noDelay);
		if(crawler is iStreamCrawlerMovable){
			iStreamCrawlerMovable mov = (iStreamCrawlerMovable)crawler;
			mov.onStreamPolyEnter(this);
		}
	}
	void onExit(iStreamCrawler crawler){
		
		if(localCrawlers.Contains(crawler)==false){
			return;
		}
		localCrawlers.Remove(crawler);
		checkAliveState();
	}
	/// <summary>
	/// manages stream and unstream delays
	/// </summary>
	public void updateStream(){
		// no crawler around
		if(tempoUnalive.primed){
			// unstream delay expired
			if(tempoUnalive.updateTime()){
				tempoUnalive.unprime();
				MiomesStreamer.unstreamConnector(this.Conn);
			}
			// Returning here skips the stream branch while an unstream countdown is pending.
			return;
		}
		// crawler around
		if(tempoAlive.primed){
			// stream delay expired
			if(tempoAlive.updateTime()){
				tempoAlive.unprime();
				// onMiomeStreamed runs when the content arrives and re-notifies the crawlers
				// present then.
				MiomesStreamer.streamConnector(this.Conn, onMiomeStreamed);
			}
		}
	}
	/// <summary>
	/// when stream arrives, every ongoing walker receive it
	/// </summary>
	void onMiomeStreamed(MiomeHandle handle){
		// A movable crawler gets onStreamPolyEnter twice, once at entry and again when the stream
		// arrives.
		foreach(var crawler in this.localCrawlers){
			if(crawler is iStreamCrawlerMovable){
				iStreamCrawlerMovable mov = (iStreamCrawlerMovable)crawler;
				mov.onStreamPolyEnter(this);
			}
		}
	}
	/// <summary>
	/// crawler can exit on their movement 
	/// (any state, sleep too!)
	/// this update gather what is revealed from a movable to the other
	/// matching neighbours
	/// </summary>
	public void updateDelayed(){
		if(gameObject.activeInHierarchy == false){
			return;
		}
		if(alive==false){
			return;
		}
		// Removing crawlers inside the loop is why --i follows onExit. The neighbour hand-off runs
		// before the exit test, so a crawler crossing a border is entered next door before it
		// leaves here. A crawler that is not crawling is dropped even while inside.
		for(int i=0;i<localCrawlers.Count; ++i){
			iStreamCrawler crawl = localCrawlers[i];
			Transform pivot = crawl.getCrawlerPivot();
			bool movable = crawl.isCrawling();

			if(movable){
				solveNeighb(localCrawlers[i]);
			}
			if(overlap(pivot) && movable){
				continue;
			}
			onExit(crawl);
			--i;
		}
	}

	void solveNeighb(iStreamCrawler crawl){
		
		Transform pivot = crawl.getCrawlerPivot();
		// Skips neighbours that already hold the crawler. Entering a neighbour may arm that
		// neighbour's stream timer.
		for(int i=0; i<neighbours.Length; ++i){
			ZopoPolyStream neib = neighbours[i];
			if(neib.contains(crawl)){
				continue;
			}
			if(neib.overlap(pivot)==false){
				continue;
			}
			neib.onEnter(crawl);
		}
	}
	/// <summary>
	/// Resets state without calling MiomesStreamer, so any streamed content is not unstreamed by
	/// this call.
	/// </summary>
	public void clearActivity(){
		tempoAlive.unprime();
		tempoUnalive.unprime();
		localCrawlers.Clear();
		alive = false;
	}
	public override string stringify(){
		return base.stringify()
			+ stringifyFormatStatus(this.gameObject.activeInHierarchy, "go.active")
			+ stringifyFormatStatus(this.alive, "alive")
			+ "\ncrawlers.local x"+this.localCrawlers.Count;
	}
}
