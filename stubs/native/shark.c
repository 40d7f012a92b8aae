/*
 * Stand-in for the native "shark" library, which can't be had: the FFT plans and the
 * overlapped FFT block processor are done for real through FFTW (libfftw3f); the AM
 * anti-fading entry points are a plain stand-in that leaves the samples as they are.
 */
#include <stdlib.h>
#include <string.h>
#include <fftw3.h>

typedef struct { float re, im; } complex_t;

/* ---- FFT plans ---- */

typedef struct {
    int size;
    fftwf_plan forward;
    fftwf_plan backward;
    fftwf_complex *in, *out;
} plan_t;

void *FourierCreatePlan(int size)
{
    plan_t *p = calloc(1, sizeof(plan_t));
    p->size = size;
    p->in = fftwf_malloc(sizeof(fftwf_complex) * size);
    p->out = fftwf_malloc(sizeof(fftwf_complex) * size);
    p->forward = fftwf_plan_dft_1d(size, p->in, p->out, FFTW_FORWARD, FFTW_ESTIMATE | FFTW_UNALIGNED);
    p->backward = fftwf_plan_dft_1d(size, p->in, p->out, FFTW_BACKWARD, FFTW_ESTIMATE | FFTW_UNALIGNED);
    return p;
}

void FourierDestroyPlan(void *plan)
{
    plan_t *p = plan;
    fftwf_destroy_plan(p->forward);
    fftwf_destroy_plan(p->backward);
    fftwf_free(p->in);
    fftwf_free(p->out);
    free(p);
}

/* The input goes through the work buffer first, so input and output may be the same. */
static void transform(plan_t *p, fftwf_plan plan, complex_t *input, complex_t *output, complex_t *work)
{
    memcpy(work, input, sizeof(complex_t) * p->size);
    fftwf_execute_dft(plan, (fftwf_complex *)work, (fftwf_complex *)output);
}

void FourierForwardTransform(void *plan, complex_t *input, complex_t *output, complex_t *work)
{
    plan_t *p = plan;
    transform(p, p->forward, input, output, work);
}

/* Not scaled: the caller divides by the size. */
void FourierBackwardTransform(void *plan, complex_t *input, complex_t *output, complex_t *work)
{
    plan_t *p = plan;
    transform(p, p->backward, input, output, work);
}

/* ---- overlapped FFT block processor ---- */

typedef void (*fft_processor_cb_t)(complex_t *buffer, int length, void *ctx);

/*
 * Blocks of fft_size samples overlap by fft_size * overlap_ratio; each block is transformed,
 * handed to the callback as a spectrum, transformed back, and the overlapping parts of two
 * blocks are crossfaded. The output is the input delayed by fft_size samples.
 */
typedef struct {
    int size, overlap, hop;
    fft_processor_cb_t cb;
    void *ctx;
    fftwf_plan forward, backward;
    complex_t *window;   /* the block being filled */
    int fill;
    complex_t *spectrum;
    complex_t *tail;     /* the last overlap samples of the previous block */
    complex_t *queue;    /* processed samples not yet handed out */
    int queue_size, queue_head, queue_length;
} fft_processor_t;

void *fft_processor_create(int fft_size, float overlap_ratio, fft_processor_cb_t cb, void *ctx)
{
    fft_processor_t *p = calloc(1, sizeof(fft_processor_t));
    p->size = fft_size;
    p->overlap = (int)(fft_size * overlap_ratio);
    if (p->overlap < 0) p->overlap = 0;
    if (p->overlap >= fft_size) p->overlap = fft_size - 1;
    p->hop = fft_size - p->overlap;
    p->cb = cb;
    p->ctx = ctx;
    p->window = calloc(fft_size, sizeof(complex_t));
    p->spectrum = fftwf_malloc(sizeof(complex_t) * fft_size);
    p->tail = calloc(fft_size, sizeof(complex_t));
    p->queue_size = 2 * fft_size;
    p->queue = calloc(p->queue_size, sizeof(complex_t));
    p->forward = fftwf_plan_dft_1d(fft_size, (fftwf_complex *)p->spectrum, (fftwf_complex *)p->spectrum, FFTW_FORWARD, FFTW_ESTIMATE);
    p->backward = fftwf_plan_dft_1d(fft_size, (fftwf_complex *)p->spectrum, (fftwf_complex *)p->spectrum, FFTW_BACKWARD, FFTW_ESTIMATE);
    /* The first block starts with overlap zeros; hop zeros wait in the queue. */
    p->fill = p->overlap;
    p->queue_length = p->hop;
    return p;
}

void fft_processor_destroy(void *instance)
{
    fft_processor_t *p = instance;
    fftwf_destroy_plan(p->forward);
    fftwf_destroy_plan(p->backward);
    fftwf_free(p->spectrum);
    free(p->window);
    free(p->tail);
    free(p->queue);
    free(p);
}

static void push(fft_processor_t *p, complex_t v)
{
    p->queue[(p->queue_head + p->queue_length++) % p->queue_size] = v;
}

static void process_block(fft_processor_t *p)
{
    int n = p->size, o = p->overlap, h = p->hop, j;
    float scale = 1.0f / n;
    memcpy(p->spectrum, p->window, sizeof(complex_t) * n);
    fftwf_execute(p->forward);
    p->cb(p->spectrum, n, p->ctx);
    fftwf_execute(p->backward);
    for (j = 0; j < n; j++) {
        p->spectrum[j].re *= scale;
        p->spectrum[j].im *= scale;
    }
    for (j = 0; j < h; j++) {
        complex_t v = p->spectrum[j];
        if (j < o) {
            float w = (j + 0.5f) / o;
            v.re = p->tail[j].re * (1.0f - w) + v.re * w;
            v.im = p->tail[j].im * (1.0f - w) + v.im * w;
        }
        push(p, v);
    }
    memcpy(p->tail, p->spectrum + h, sizeof(complex_t) * o);
    memmove(p->window, p->window + h, sizeof(complex_t) * o);
    p->fill = o;
}

static complex_t step(fft_processor_t *p, complex_t in)
{
    complex_t out;
    p->window[p->fill++] = in;
    if (p->fill == p->size) {
        process_block(p);
    }
    out = p->queue[p->queue_head];
    p->queue_head = (p->queue_head + 1) % p->queue_size;
    p->queue_length--;
    return out;
}

void fft_processor_process_complex(void *instance, complex_t *buffer, int length)
{
    int i;
    for (i = 0; i < length; i++) {
        buffer[i] = step(instance, buffer[i]);
    }
}

void fft_processor_process_float(void *instance, float *buffer, int length)
{
    int i;
    for (i = 0; i < length; i++) {
        complex_t v = { buffer[i], 0.0f };
        buffer[i] = step(instance, v).re;
    }
}

/* ---- AM anti-fading: plain stand-in ---- */

void *am_antifading_create(int fft_size)
{
    return calloc(1, sizeof(int));
}

void am_antifading_destroy(void *instance)
{
    free(instance);
}

void am_antifading_process(void *instance, complex_t *buffer, int length)
{
}
